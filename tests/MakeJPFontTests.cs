/*
 * The tests run MakeJPFont in this process inside a new Layout and check what it writes: the font
 * movie XML in translation_jp and the SWF in Content/FlashMovies. One run has swfmill.exe copied
 * beside the font; the other has none.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;

namespace Tests
{
    public class MakeJPFontTests
    {
        /// <summary>
        /// Runs MakeJPFont in a layout with two .int files, one in a subfolder, and the font.
        /// </summary>
        static Layout Run(bool withSwfmill)
        {
            var layout = new Layout();
            // An empty font file is enough, as the checks only look at the XML glyph list and the
            // SWF header.
            File.WriteAllText(layout.Full("W/translation_jp/ipagp-mona.ttf"), "");
            if (withSwfmill)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "swfmill.exe"), layout.Full("W/translation_jp/swfmill.exe"));
            // A.int is UTF-16 while sub/B.int uses the default encoding and sits in a subfolder,
            // so both must be read for the glyph list.
            File.WriteAllText(layout.Full("Builds/Release/A.int"), "[A]\nK=あい\n", Encoding.Unicode);
            Directory.CreateDirectory(layout.Full("Builds/Release/sub"));
            File.WriteAllText(layout.Full("Builds/Release/sub/B.int"), "[B]\nK=いう\n");
            // ExecuteAssembly runs its Main synchronously, in the current folder Layout set.
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MakeJPFont.exe"));
            return layout;
        }

        [Fact]
        public void EveryCharacterGoesOnceIntoTheFontMovie()
        {
            var layout = Run(true);
            var xml = new XmlDocument();
            xml.Load(layout.Full("W/translation_jp/jpfont.xml"));
            var glyphs = ((XmlElement)xml.SelectSingleNode("/movie/library/font")).GetAttribute("glyphs");
            // Sorting makes order irrelevant but keeps duplicates visible: い appears in both
            // files, as do K, = and the brackets, yet each must occur once.
            Assert.Equal("=ABK[]あいう", string.Concat(glyphs.OrderBy(c => c)));
            // "FWS" is the signature of an uncompressed SWF.
            Assert.Equal("FWS", Encoding.ASCII.GetString(File.ReadAllBytes(layout.Full("Content/FlashMovies/jpfont.swf")), 0, 3));
        }

        [Fact]
        public void WithoutSwfmillNothingIsWritten()
        {
            var layout = Run(false);
            Assert.False(File.Exists(layout.Full("W/translation_jp/jpfont.xml")));
            Assert.False(File.Exists(layout.Full("Content/FlashMovies/jpfont.swf")));
        }
    }
}

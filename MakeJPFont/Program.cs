namespace MakeJPFont
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Diagnostics;
	using System.Xml;

	class Program
	{
		static void Main(string[] args)
		{
			// Quietly stops unless both the font file and swfmill.exe exist under translation_jp,
			// resolved against the current working directory.
			if (!File.Exists(@".\translation_jp\ipagp-mona.ttf") || !File.Exists(@".\translation_jp\swfmill.exe"))
			{
				return;
			}

			// Collects every .int file in all subfolders of the release build output.
			var files = Directory.GetFiles(@"..\Builds\Release", "*.int", SearchOption.AllDirectories);
			var chars = new List<string>();
			for (var i = 0; i < files.Length; i++)
			{
				var lines = File.ReadAllLines(files[i]);
				for (var j = 0; j < lines.Length; j++)
				{
					for (var k = 0; k < lines[j].Length; k++)
					{
						// Takes one UTF-16 code unit at a time, so each character is kept once, in
						// first-seen order.
						var s = lines[j].Substring(k, 1);
						if (!chars.Contains(s))
						{
							chars.Add(s);
						}
					}
				}
			}

			var glyphs = "";
			foreach (var item in chars)
			{
				glyphs += item;
			}

			// XML保存
			using (var sw = new XmlTextWriter(@".\translation_jp\jpfont.xml", System.Text.Encoding.Unicode))
			{
				sw.WriteStartDocument();
				sw.WriteStartElement("movie");
				sw.WriteAttributeString("width", "200");
				sw.WriteAttributeString("height", "70");

				// 背景色
				sw.WriteStartElement("background");
				sw.WriteAttributeString("color", "#ffffff");
				sw.WriteEndElement();

				sw.WriteStartElement("library");
				sw.WriteStartElement("font");
				sw.WriteAttributeString("id", "IPAMonaPGothic");
				sw.WriteAttributeString("import", "ipagp-mona.ttf");
				// The glyphs attribute limits the embedded font to exactly the characters found in
				// the .int files.
				sw.WriteAttributeString("glyphs", glyphs);
				sw.WriteEndElement();
				sw.WriteEndElement();

				// フレーム
				sw.WriteStartElement("frame");
				sw.WriteEndElement();
				sw.WriteEndElement();
			}

			// XMLからSWF生成
			var dir = Directory.GetCurrentDirectory();
			// Switching into translation_jp lets swfmill resolve jpfont.xml and the font by
			// relative name; the output path is relative to that folder.
			Directory.SetCurrentDirectory(@".\translation_jp");
			var proc = Process.Start("swfmill.exe", @"simple jpfont.xml ../../Content/FlashMovies/jpfont.swf");
			proc.WaitForExit();
			// Restores the original working directory once swfmill has exited.
			Directory.SetCurrentDirectory(dir);
		}
	}
}

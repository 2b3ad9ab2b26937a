/*
 * Tests of the code under the form: IniFileHandler.GetString's lookup rules, and for
 * TranslationInt1 and TranslationInt3 how sections are grouped in the tree, how structured values
 * split into string arrays per key and how edited arrays are written back. Each translation test
 * writes the game with Layout first. Keys are reached through the Tag of a tree node, an id into
 * GetOriginalText and GetTranslationText.
 */
using System.IO;
using TranslationTools1;
using Xunit;

namespace Tests
{
    public class TranslationIntTests
    {
        [Fact]
        public void GetStringReadsOnlyTheFirstMatchingSection()
        {
            // ";[Main]" does not open a section, "[main]" matches "MAIN" ignoring case, ";Key" is
            // skipped, "Note=see [Other]" does not end the section, and "KEY " matches "key" while
            // the value keeps its spaces.
            var text = new[] {
                ";[Main]", "Key=commented header",
                "[main]", ";Key=commented key", "Note=see [Other]", "KEY = value ",
                "[Main]", "Key=second", "Late=second",
                "[Other]", "Key=other" };
            Assert.Equal(" value ", IniFileHandler.GetString("MAIN", "key", text));
            // Only the first matching section is read, so Late in the second [Main] gives ""; a
            // missing section or key gives "" too.
            Assert.Equal("", IniFileHandler.GetString("Main", "Late", text));
            Assert.Equal("", IniFileHandler.GetString("Missing", "Key", text));
            Assert.Equal("", IniFileHandler.GetString("Other", "Name", text));
        }

        [Fact]
        public void ListedSectionsMoveIntoTheirGroupAndEmptyOnesAreDropped()
        {
            new Layout().WriteGame();
            var translation = new TranslationInt1();
            translation.LoadTranslation();
            var root = translation.GetTreeNode();
            // [Empty] holds only a comment and is dropped; [Misc] lands in the last group.
            Assert.Equal(new[] { "SubtitleManager", "TrainingMessageManager" }, Layout.Texts(Layout.Node(root, "字幕")));
            Assert.Equal(new[] { "AirBlast" }, Layout.Texts(Layout.Node(root, "プラスミド")));
            Assert.Equal(new[] { "Misc" }, Layout.Texts(Layout.Node(root, "その他")));
        }

        [Fact]
        public void SubtitlesAndTrainingTextsAreFilledBack()
        {
            var layout = new Layout().WriteGame();
            var translation = new TranslationInt1();
            translation.LoadTranslation();
            var root = translation.GetTreeNode();
            // Each field name of the Subtitles entries becomes its own key, one line per entry.
            var text = (int)Layout.Node(root, "字幕", "SubtitleManager", "Text").Tag;
            var speaker = (int)Layout.Node(root, "字幕", "SubtitleManager", "Speaker").Tag;
            var training = (int)Layout.Node(root, "字幕", "TrainingMessageManager", "TrainingMessages").Tag;
            Assert.Equal(new[] { "Hello", "Bye", "Again" }, translation.GetOriginalText()[text]);
            // Speakers are taken without repeats: FT_A, FT_B, FT_A gives two lines.
            Assert.Equal(new[] { "FT_A", "FT_B" }, translation.GetTranslationText()[speaker]);
            Assert.Equal(new[] { "Jump", "Press" }, translation.GetOriginalText()[training]);

            translation.GetTranslationText()[text] = new[] { "T1", "$2", "T3" };
            // Speakers are filled back by position among the distinct ones, so every entry that
            // had FT_A gets S1.
            translation.GetTranslationText()[speaker] = new[] { "S1", "S$1" };
            translation.GetTranslationText()[training] = new[] { "J", "P" };
            translation.UpdateTranslation();
            var lines = File.ReadAllLines(layout.Full("Builds/Release/ShockGame.int"));
            // Subtitle fields are written as lowercase "text", the third entry gets S1, and "$2"
            // and "S$1" stay literal.
            Assert.Equal("Subtitles=((text=\"T1\",Speaker=\"S1\"),(text=\"$2\",Speaker=\"S$1\"),(text=\"T3\",Speaker=\"S1\"))", lines[1]);
            // TrainingMessages keeps its field names Text and TextPC.
            Assert.Equal("TrainingMessages=((Text=\"J\",TextPC=\"P\"))", lines[3]);
        }

        [Fact]
        public void EntryAndQuestHintsTextsAreFilledBackInOrder()
        {
            var layout = new Layout().WriteGame();
            var translation = new TranslationInt3();
            translation.LoadTranslation();
            var root = translation.GetTreeNode();
            var entry = (int)Layout.Node(root, "クエスト", "Quest1", "Entry").Tag;
            var hints = (int)Layout.Node(root, "クエスト", "Quest1", "QuestHints").Tag;
            var entryPC = (int)Layout.Node(root, "マニュアル", "Page1", "EntryPC").Tag;
            // Entry splits into Title then Text, QuestHints gives one line per entry, and EntryPC
            // is a tuple of bare quoted strings.
            Assert.Equal(new[] { "First", "Find" }, translation.GetOriginalText()[entry]);
            Assert.Equal(new[] { "North", "South" }, translation.GetOriginalText()[hints]);
            Assert.Equal(new[] { "紹介", "読む" }, translation.GetTranslationText()[entryPC]);

            translation.GetTranslationText()[entry] = new[] { "E$1", "E2" };
            translation.GetTranslationText()[hints] = new[] { "H1", "$$" };
            translation.GetTranslationText()[entryPC] = new[] { "M1", "M2" };
            translation.UpdateTranslation();
            // Entry keeps its field names while QuestHints is written with lowercase "text"; the
            // file holds only these lines.
            Assert.Equal(new[] { "[Quest1]", "Entry=(Title=\"E$1\",Text=\"E2\")", "QuestHints=((text=\"H1\"),(text=\"$$\"))" },
                File.ReadAllLines(layout.Full("Builds/Release/Quests.int")));
            Assert.Equal(new[] { "[Page1]", "EntryPC=(\"M1\",\"M2\")" }, File.ReadAllLines(layout.Full("Builds/Release/Manual.int")));
        }
    }
}

using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

// Both programs work relative to the current folder, which is one for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The folder layout that both programs expect, in a new temporary folder: W (made the current
    /// folder) with its translation_jp, and Builds/Release and Content/FlashMovies beside W.
    /// </summary>
    class Layout
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public Layout()
        {
            Directory.CreateDirectory(Path.Combine(Root, "W", "translation_jp"));
            Directory.CreateDirectory(Path.Combine(Root, "Builds", "Release"));
            Directory.CreateDirectory(Path.Combine(Root, "Content", "FlashMovies"));
            Directory.SetCurrentDirectory(Path.Combine(Root, "W"));
        }

        public string Full(string path)
        {
            return Path.Combine(Root, path);
        }

        /// <summary>
        /// Each game file (UTF-16) and its original beside W/translation_jp, but those left out.
        /// </summary>
        public Layout WriteGame(params string[] leaveOut)
        {
            var game = new[]
            {
                new[] { "ShockGame.int",
                    "[SubtitleManager]\nSubtitles=((Text=\"こんにちは\",Speaker=\"FT_A\"),(Text=\"さようなら\",Speaker=\"FT_B\"),(Text=\"また\",Speaker=\"FT_A\"))\n" +
                    "[TrainingMessageManager]\nTrainingMessages=((Text=\"跳ぶ\",TextPC=\"押す\"))\n" +
                    "[AirBlast]\nFriendlyName=エア\n[Empty]\n; none\n[Misc]\nTitle=題\n",
                    "[SubtitleManager]\nSubtitles=((Text=\"Hello\",Speaker=\"FT_A\"),(Text=\"Bye\",Speaker=\"FT_B\"),(Text=\"Again\",Speaker=\"FT_A\"))\n" +
                    "[TrainingMessageManager]\nTrainingMessages=((Text=\"Jump\",TextPC=\"Press\"))\n" +
                    "[AirBlast]\nFriendlyName=Air\n[Empty]\n; none\n[Misc]\nTitle=Title\n" },
                new[] { "ShockDesignerClasses.int",
                    "[AlarmExpertTwo]\nName=アラーム\n[Other]\nName=他\n",
                    "[AlarmExpertTwo]\nName=Alarm\n[Other]\nName=Other\n" },
                new[] { "Quests.int",
                    "[Quest1]\nEntry=(Title=\"最初\",Text=\"探せ\")\nQuestHints=((Text=\"北\"),(Text=\"南\"))\n",
                    "[Quest1]\nEntry=(Title=\"First\",Text=\"Find\")\nQuestHints=((Text=\"North\"),(Text=\"South\"))\n" },
                new[] { "Manual.int",
                    "[Page1]\nEntryPC=(\"紹介\",\"読む\")\n",
                    "[Page1]\nEntryPC=(\"Intro\",\"Read\")\n" },
            };
            foreach (var file in game.Where(f => !leaveOut.Contains(f[0])))
            {
                File.WriteAllText(Full("Builds/Release/" + file[0]), file[1], Encoding.Unicode);
                File.WriteAllText(Full("W/translation_jp/" + file[0] + ".org"), file[2]);
            }
            return this;
        }

        /// <summary>
        /// The node reached from root through the given texts.
        /// </summary>
        public static TreeNode Node(TreeNode root, params string[] texts)
        {
            foreach (var text in texts)
                root = root.Nodes.Cast<TreeNode>().Single(n => n.Text == text);
            return root;
        }

        public static string[] Texts(TreeNode node)
        {
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }
    }
}

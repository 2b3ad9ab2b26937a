/*
 * The tests drive Form1 through its controls, fetched by name from form.Controls, against a game
 * folder written by Layout. They check the tree built from the three translations, the boxes
 * filled on selecting a key and cleared on a group, that typed text replaces the old value when
 * saved, and that a missing game file ends the program with an error box.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TranslationTools1;
using Xunit;

namespace Tests
{
    public class Form1Tests
    {
        [Fact]
        public void LoadsEachTranslationAndShowsTheSelectedKey()
        {
            new Layout().WriteGame();
            using (var form = new Form1())
            {
                form.Show();
                var tree = (TreeView)form.Controls["treeView1"];
                // Root 0 is the first translation's tree with its groups in this order; roots 1
                // and 2 follow in the order Form1_Load adds them.
                Assert.Equal(new[] { "字幕", "プラスミド", "ジントニック", "武器", "商品", "その他" }, Layout.Texts(tree.Nodes[0]));
                Assert.Equal(new[] { "プラスミド２", "ジントニック２", "その他" }, Layout.Texts(tree.Nodes[1]));
                Assert.Equal(new[] { "クエスト", "マニュアル" }, Layout.Texts(tree.Nodes[2]));

                // Setting SelectedNode raises AfterSelect at once, so the boxes can be read on the
                // next line: textBox1 holds the .org original, textBox2 the game file's text.
                tree.SelectedNode = Layout.Node(tree.Nodes[2], "クエスト", "Quest1", "QuestHints");
                Assert.Equal(new[] { "North", "South" }, ((TextBox)form.Controls["textBox1"]).Lines);
                Assert.Equal(new[] { "北", "南" }, ((TextBox)form.Controls["textBox2"]).Lines);
                // A group node has no Tag, so the handler returns after clearing both boxes;
                // joining the two texts checks both are empty.
                tree.SelectedNode = tree.Nodes[2].Nodes[0];
                Assert.Equal("", form.Controls["textBox1"].Text + form.Controls["textBox2"].Text);
            }
        }

        [Fact]
        public void SavesTheTypedTextInPlaceOfTheOldOne()
        {
            var layout = new Layout().WriteGame();
            using (var form = new Form1())
            {
                form.Show();
                var tree = (TreeView)form.Controls["treeView1"];
                tree.SelectedNode = Layout.Node(tree.Nodes[1], "その他", "Other", "Name");
                // Setting Text raises TextChanged, which stores the single line into the shown
                // key; the "$1" must come out exactly as typed.
                form.Controls["textBox2"].Text = "新しい$1";
                ((Button)form.Controls["button1"]).PerformClick();
            }
            // The file is read after the form is disposed; only the [Other] Name line may change.
            var file = layout.Full("Builds/Release/ShockDesignerClasses.int");
            Assert.Equal(new[] { "[AlarmExpertTwo]", "Name=アラーム", "[Other]", "Name=新しい$1" }, File.ReadAllLines(file));
            // The saved file must start with the UTF-16 little-endian byte order mark, the
            // encoding the game files are written in.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, File.ReadAllBytes(file).Take(2));
        }

        [Fact]
        public void AMissingFileShowsTheErrorAndEndsTheProgram()
        {
            new Layout().WriteGame("Quests.int");
            string title = null;
            var ended = true;
            var ticks = 0;
            // Application.Run blocks this thread, so a Windows Forms timer on the same message
            // loop is what closes any other form and records its title.
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => !(f is Form1)).ToArray())
                {
                    title = box.Text;
                    box.Close();
                }
                // A program that has not ended by itself after five seconds is ended here, so
                // that the test fails instead of waiting.
                if (++ticks == 25)
                {
                    ended = false;
                    Application.Exit();
                }
            };
            timer.Start();
            Application.Run(new Form1());
            timer.Dispose();
            Assert.Equal("強制終了", title);
            Assert.True(ended);
        }
    }
}

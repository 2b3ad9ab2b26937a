using System;
using System.Windows.Forms;

namespace TranslationTools1
{
    /// <summary>
    /// Shows each translation's tree, the selected key's original and current texts, and saves the
    /// edits into the game's files.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Indexed like the roots of treeView1, since ids start at 0 in each translation.
        /// </summary>
        private ITranslation[] translations;

        /// <summary>
        /// The translation and id of the key shown; null while no key is shown, so typing then
        /// changes nothing.
        /// </summary>
        private ITranslation shownTranslation;
        private int shownId;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            translations = new ITranslation[] { new TranslationInt1(), new TranslationInt2(), new TranslationInt3() };
            foreach (ITranslation translation in translations)
            {
                translation.LoadTranslation();
                treeView1.Nodes.Add(translation.GetTreeNode());
            }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            shownTranslation = null;
            textBox1.Clear();
            textBox2.Clear();
            // Only key nodes hold an id.
            if (e.Node.Tag == null)
                return;

            TreeNode root = e.Node;
            while (root.Parent != null)
                root = root.Parent;
            ITranslation translation = translations[root.Index];
            shownId = (int)e.Node.Tag;
            textBox1.Lines = translation.GetOriginalText()[shownId];
            textBox2.Lines = translation.GetTranslationText()[shownId];
            shownTranslation = translation;
        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {
            // One line an element, as shown.
            if (shownTranslation != null)
                shownTranslation.GetTranslationText()[shownId] = textBox2.Lines;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            foreach (ITranslation translation in translations)
                translation.UpdateTranslation();
        }
    }
}

/*
 * Starts the Windows Forms application with visual styles and runs Form1 until it closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TranslationTools1
{
    /// <summary>
    /// Contract for a translation source: an entry tree, original and translated text keyed by
    /// entry number, and load and save steps.
    /// </summary>
    interface ITranslation
    {
        TreeNode GetTreeNode();
        Dictionary<int, string[]> GetOriginalText();
        Dictionary<int, string[]> GetTranslationText();
        void LoadTranslation();
        void UpdateTranslation();
    }

    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}

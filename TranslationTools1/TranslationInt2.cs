/*
 * Loads one game resource file and its saved original, swaps each key's value in the game copy for
 * a numbered marker, and builds a tree of sections and keys whose leaf Tags hold those numbers.
 * LoadTranslation reads both files, and make_data walks the game lines section by section, handing
 * each key to proc_default, which fills both dictionaries under one number. move_nodes then pulls
 * the listed sections out of the catch-all group. UpdateTranslation must run after
 * LoadTranslation: it puts the current texts back in place of the markers and writes the game
 * file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.Text.RegularExpressions;
using System.IO;

namespace TranslationTools1
{
    /// <summary>
    /// Same scheme for one file, with chosen sections then moved into their own groups.
    /// </summary>
    class TranslationInt2 : ITranslation
    {
        /// <summary>
        /// Both paths are relative to the working directory; intNames and orgNames are parallel, so
        /// index i pairs a game file with its original.
        /// </summary>
        private string gamePath = @"..\Builds\Release\";
        private string workPath = @".\translation_jp\";
        private string[] intNames = { "ShockDesignerClasses.int" };
        private string[] orgNames = { "ShockDesignerClasses.int.org" };

        /// <summary>
        /// Holds one array of lines per file. intText is rewritten with markers during loading and
        /// stays that way.
        /// </summary>
        private string[][] orgText;
        private string[][] intText;

        /// <summary>
        /// UpdateTranslation finds markers by these two strings, so they must match what
        /// proc_default writes.
        /// </summary>
        private static string replaceMarkS = ";##S##;";
        private static string replaceMarkE = ";##E##;";

        /// <summary>
        /// Both dictionaries use the number stored in a leaf node's Tag as their key.
        /// </summary>
        private Dictionary<int, string[]> orgTextDic = new Dictionary<int, string[]>();
        private Dictionary<int, string[]> intTextDic = new Dictionary<int, string[]>();
        private TreeNode rootNode = new TreeNode("BioShock");

        /// <summary>
        /// Section names moved under the plasmid group; matching ignores case.
        /// </summary>
        private string[] plasmidAppName = {
    "AirBlastTwo",
    "AirBlastTwoAbility",
    "ElectricBoltTwo",
    "ElectricBoltTwoAbility",
    "ElectricBoltThree",
    "ElectricBoltThreeAbility",
    "IcicleAssaultTwo",
    "IcicleAssaultTwoAbility",
    "IcicleAssaultThree",
    "IcicleAssaultThreeAbility",
    "IncinerationTwo",
    "IncinerationTwoAbility",
    "IncinerationThree",
    "IncinerationThreeAbility",
    "InsectSwarmPlasmidTwo",
    "InsectSwarmTwoAbility",
    "InsectSwarmPlasmidThree",
    "InsectSwarmThreeAbility",
    "SpringboardTrapTwo",
    "SpringboardTrapTwoAbility",
    "SummonProtectorTwo",
    "SummonProtectorTwoAbility",
};
        /// <summary>
        /// Section names moved under the gene group, matched without regard to case like the
        /// plasmid list.
        /// </summary>
        private string[] geneAppName = {
    "AlarmExpertTwo",
    "ArmoredBodyTwo",
    "ChargedBurstsTwo",
    "DeepResearcherTwo",
    "ElectricBodyTwo",
    "ElectronicsExpertTwo",
    "ExtendedShutdownTwo",
    "EyeForDetailTwo",
    "FastTwitchTwo",
    "FreezingNimbusTwo",
    "GeneticHackerTwo",
    "GeneticHackerThree",
    "HackingExpertTwo",
    "HealthyConsumerTwo",
    "HealthyConsumerThree",
    "MachineBullyTwo",
    "MedHypoOmnisynthesisTwo",
    "MedicineFriendlyTwo",
    "MedicineFriendlyThree",
    "MeleeMasterTwo",
    "NearSightedCamerasTwo",
    "SecuritySystemsExpertTwo",
    "ShorterAlarmTwo",
    "SlowFlowTwo",
    "SneakAttackTwo",
    "StationExpertTwo",
    "SuperHeatedTwo",
    "VendingExpertTwo",
};
        /// <summary>
        /// Stays an empty root until LoadTranslation fills it.
        /// </summary>
        public TreeNode GetTreeNode()
        {
            return rootNode;
        }
        public Dictionary<int, string[]> GetOriginalText() { return orgTextDic; }
        public Dictionary<int, string[]> GetTranslationText() { return intTextDic; }

        // note: ロード用関数
        public void LoadTranslation()
        {
            orgText = new string[intNames.Length][];
            intText = new string[intNames.Length][];
            try
            {
                for (int i = 0; i < intNames.Length; i++)
                {
                    orgText[i] = File.ReadAllLines(workPath + orgNames[i]); // note: Ansi
                    intText[i] = File.ReadAllLines(gamePath + intNames[i]); // note: Unicode
                }
            }
            catch (Exception err)
            {
                // On a read error the message is shown and the app exits, leaving the tree and
                // dictionaries empty.
                MessageBox.Show(err.Message, "強制終了");
                Application.Exit();
                return;
            }

            int cnt = 0;
            // All sections go under one group first; move_nodes then pulls listed ones out of it.
            TreeNode group = make_data("その他", ref rootNode, ref intText[0], orgText[0], ref cnt);
            // Each call inserts its group at index 0 of the root, so the plasmid group ends up
            // above the gene group and both sit above その他.
            move_nodes(group, "ジントニック２", geneAppName);
            move_nodes(group, "プラスミド２", plasmidAppName);
        }
        private TreeNode make_data(string name, ref TreeNode tree, ref string[] inttext, string[] orgtext, ref int cnt)
        {
            Regex rgx1 = new Regex(@"^[\t]*\[(.*)\]");
            Regex rgx2 = new Regex(@"^[\t]*(.*?)\s*=\s*(.*)");
            string app_name, key_name, data;
            TreeNode group = tree.Nodes.Add(name);
            for (int i = 0; i < inttext.Length; i++)
            {
                TreeNode node;

                string trimmed_str = inttext[i].TrimStart();
                // Blank lines and lines starting with ';' or '#' are skipped, both here and inside
                // a section.
                if (trimmed_str == "" || trimmed_str[0] == ';' || trimmed_str[0] == '#')
                    continue;

                if (rgx1.Match(inttext[i]).Success)
                {
                    Match ma1 = rgx1.Match(inttext[i]);

                    app_name = ma1.Groups[1].Value;
                    node = group.Nodes.Add(app_name);

                    int j = i + 1;
                    // Scans the section's lines until the next header or the end of the file.
                    for (int p = 1; (i + p) < inttext.Length; p++)
                    {
                        j = i + p;

                        trimmed_str = inttext[j].TrimStart();
                        if (trimmed_str == "" || trimmed_str[0] == ';' || trimmed_str[0] == '#')
                            continue;

                        if (rgx1.Match(inttext[j]).Success)
                            break;

                        Match ma2 = rgx2.Match(inttext[j]);
                        if (!ma2.Success)
                            continue;

                        key_name = ma2.Groups[1].Value;
                        data = ma2.Groups[2].Value;

                        switch (key_name.ToLower())
                        {
                            // Every key in this file is handled as a single text.
                            default:
                                // proc_default returns the counter already advanced, so the next
                                // key gets the next number.
                                cnt = proc_default(inttext, orgtext, cnt, rgx2, app_name, key_name, data, node, j);
                                break;
                        }
                    }
                    // Sections with no keys are dropped from the tree.
                    if (node.Nodes.Count == 0)
                        node.Remove();
                    // The outer loop's i++ lands on j, which is the header that stopped the scan,
                    // so that header starts the next section.
                    i = j - 1;
                }
            }
            return group;
        }
        private int proc_default(string[] inttext, string[] orgtext, int cnt, Regex rgx2, string app_name, string key_name, string data, TreeNode node, int no)
        {
            TreeNode key;

            // note: 初期化
            string mark = "$1=" + replaceMarkS + cnt.ToString() + replaceMarkE;
            // rgx2 also consumes leading tabs and the spaces around '='. With cnt 5, "\tName =
            // Foo" becomes "Name=;##S##;5;##E##;".
            inttext[no] = rgx2.Replace(inttext[no], mark);
            key = node.Nodes.Add(key_name);

            string[] str = new string[1];
            str[0] = data;
            // Cloning is needed because str is reused for the original; without it both
            // dictionaries would share one array holding the original text.
            intTextDic.Add(cnt, (string[])str.Clone());
            // The original value is looked up by section and key in the saved copy, not by line
            // position.
            str[0] = IniFileHandler.GetString(app_name, key_name, orgtext);
            orgTextDic.Add(cnt, (string[])str.Clone());
            // The Tag gets the number before it is incremented, which is the key just used in both
            // dictionaries.
            key.Tag = cnt++;

            return cnt;
        }
        // note: 移動
        private void move_nodes(TreeNode node, string app_name, string[] txt)
        {
            try
            {
                // The new group is inserted beside the given group, under its parent. If an
                // exception is thrown, it is swallowed and the tree stays as far as it got.
                TreeNode parent = node.Parent.Nodes.Insert(0, app_name);
                // Nodes are collected first, because removing them while looping over node.Nodes
                // would shift the indexes.
                List<TreeNode> remove_nodes = new List<TreeNode>();

                for (int i = 0; i < txt.Length; i++)
                {
                    for (int j = 0; j < node.Nodes.Count; j++)
                    {
                        // If a name appears as more than one section, every matching section is
                        // moved.
                        if (node.Nodes[j].Text.ToLower() == txt[i].ToLower())
                            remove_nodes.Add(node.Nodes[j]);
                    }
                }
                foreach (TreeNode n in remove_nodes)
                {
                    n.Remove();
                    parent.Nodes.Add(n);
                }
            }
            catch (Exception)
            {
            }
        }
        // note: アップデート
        public void UpdateTranslation()
        {
            string pat = "(" + replaceMarkS + ")(.*?)(" + replaceMarkE + ")";
            // Skips a marker whose number equals the last one handled, since one pass over that
            // number already filled all its markers on the line.
            int lastnum = -1;
            for (int l = 0; l < intText.Length; l++)
            {
                // Copy so intText keeps the markers for later saves.
                string[] intclone = (string[])intText[l].Clone();
                for (int i = 0; i < intclone.Length; i++)
                {
                    Regex rgx = new Regex(pat);
                    MatchCollection ms = rgx.Matches(intclone[i]);
                    foreach (Match m in ms)
                    {
                        // Group 2 is the number between the start and end strings, for example 5
                        // in ";##S##;5;##E##;".
                        int num = int.Parse(m.Groups[2].Value);
                        if (num != lastnum)
                        {
                            lastnum = num;
                            foreach (string s in intTextDic[num])
                                intclone[i] = rgx.Replace(intclone[i], s.Replace("$", "$$"), 1);
                        }
                    }
                }
                // Overwrites the game file in UTF-16, whatever encoding it was read in.
                File.WriteAllLines(gamePath + intNames[l], intclone, System.Text.Encoding.Unicode);
            }
        }
    }
}

/*
 * Loads the quest and manual localization files with their .org originals and builds a tree of
 * group, section and key nodes. Each translatable string goes into two dictionaries under a shared
 * integer id, which is also stored in the key node's Tag. The loaded lines are rewritten in memory
 * so that each extracted string becomes a ;##S##;id;##E##; marker. UpdateTranslation needs
 * LoadTranslation to have run first; it puts the current dictionary strings back in place of the
 * markers and overwrites the game files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.Text.RegularExpressions;
using System.IO;

namespace TranslationTools1
{
    class TranslationInt3 : ITranslation
    {
        private string gamePath = @"..\Builds\Release\";
        private string workPath = @".\translation_jp\";
        /// <summary>
        /// intNames and orgNames are parallel by index, and LoadTranslation treats index 0 as
        /// quests and index 1 as manual.
        /// </summary>
        private string[] intNames = { "Quests.int", "Manual.int" };
        private string[] orgNames = { "Quests.int.org", "Manual.int.org" };

        private string[][] orgText;
        private string[][] intText;

        /// <summary>
        /// Markers begin with ';', which the entry and questhints patterns reject as a value's
        /// first character, so marked text is not extracted again.
        /// </summary>
        private static string replaceMarkS = ";##S##;";
        private static string replaceMarkE = ";##E##;";

        private Dictionary<int, string[]> orgTextDic = new Dictionary<int, string[]>();
        private Dictionary<int, string[]> intTextDic = new Dictionary<int, string[]>();
        private TreeNode rootNode = new TreeNode("BioShock");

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
                // The method returns straight after requesting exit, so no tree is built from
                // partly loaded arrays.
                MessageBox.Show(err.Message, "強制終了");
                Application.Exit();
                return;
            }

            // cnt runs across both files so ids stay unique: if quests use ids 0 to 41, the manual
            // starts at 42.
            int cnt = 0;
            make_data("クエスト", ref rootNode, ref intText[0], orgText[0], ref cnt);
            make_data("マニュアル", ref rootNode, ref intText[1], orgText[1], ref cnt);
        }
        /// <summary>
        /// Adds a node for each section header, then scans the following lines up to the next
        /// header and passes each key to a handler chosen by its name. A section that yields no
        /// keys has its node removed.
        /// </summary>
        private void make_data(string name, ref TreeNode tree, ref string[] inttext, string[] orgtext, ref int cnt)
        {
            Regex rgx1 = new Regex(@"^[\t]*\[(.*)\]");
            Regex rgx2 = new Regex(@"^[\t]*(.*?)\s*=\s*(.*)");
            string app_name, key_name, data;
            TreeNode group = tree.Nodes.Add(name);
            for (int i = 0; i < inttext.Length; i++)
            {
                TreeNode node;

                string trimmed_str = inttext[i].TrimStart();
                if (trimmed_str == "" || trimmed_str[0] == ';' || trimmed_str[0] == '#')
                    continue;

                if (rgx1.Match(inttext[i]).Success)
                {
                    Match ma1 = rgx1.Match(inttext[i]);

                    app_name = ma1.Groups[1].Value;
                    node = group.Nodes.Add(app_name);

                    int j = i + 1;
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

                        // entry, entrypc and questhints can hold several quoted strings each; any
                        // other key is taken as one whole value.
                        switch (key_name.ToLower())
                        {
                            case "entry":
                            case "entrypc":
                                cnt = proc_entry(inttext, orgtext, cnt, app_name, key_name, node, j);
                                break;
                            case "questhints":
                                cnt = proc_questhints(inttext, orgtext, cnt, app_name, key_name, node, j);
                                break;
                            default:
                                cnt = proc_default(inttext, orgtext, cnt, rgx2, app_name, key_name, data, node, j);
                                break;
                        }
                    }
                    if (node.Nodes.Count == 0)
                        node.Remove();
                    // j is the header that stopped the scan, or the last line; i = j - 1 lets the
                    // loop's increment land on j, so with headers on 10 and 15 the next section
                    // starts at 15.
                    i = j - 1;
                }
            }
        }
        private int proc_default(string[] inttext, string[] orgtext, int cnt, Regex rgx2, string app_name, string key_name, string data, TreeNode node, int no)
        {
            TreeNode key;

            // note: 初期化
            string mark = "$1=" + replaceMarkS + cnt.ToString() + replaceMarkE;
            // The whole line becomes key, '=' and marker, losing leading tabs and the spaces
            // around '=': "\tName = Foo" becomes "Name=;##S##;7;##E##;" when cnt is 7.
            inttext[no] = rgx2.Replace(inttext[no], mark);
            key = node.Nodes.Add(key_name);

            string[] str = new string[1];
            str[0] = data;
            // The one-element array is reused, so each dictionary gets its own clone; the original
            // comes from the same section and key in the .org lines, or "" if absent.
            intTextDic.Add(cnt, (string[])str.Clone());
            str[0] = IniFileHandler.GetString(app_name, key_name, orgtext);
            orgTextDic.Add(cnt, (string[])str.Clone());
            // cnt is incremented after being stored in Tag, and the new value is returned so the
            // caller's counter advances.
            key.Tag = cnt++;

            return cnt;
        }
        private int proc_questhints(string[] inttext, string[] orgtext, int cnt, string app_name, string key_name, TreeNode node, int no)
        {
            // Count-one Replace calls substitute the hints one at a time, all carrying this key's
            // single id, and originals pair with translations by position: (Text="Go") becomes
            // (text=";##S##;12;##E##;").
            Regex rgx = new Regex(@"\([Tt]ext=""([^;].*?)(""\))");
            MatchCollection mac = rgx.Matches(inttext[no]); // note: inttext内のtext数
            TreeNode key = node.Nodes.Add(key_name);
            string s = IniFileHandler.GetString(app_name, key_name, orgtext);
            MatchCollection maco = rgx.Matches(s);      // note: orgtext内のtext数
            string[] intstrs = new string[mac.Count];
            string[] orgstrs = new string[mac.Count];

            for (int i = 0; i < mac.Count; i++)
            {
                string mark = @"(text=""" + replaceMarkS + cnt.ToString() + replaceMarkE + @""")";
                inttext[no] = rgx.Replace(inttext[no], mark, 1);
                intstrs[i] = mac[i].Groups[1].Value;
                orgstrs[i] = maco[i].Groups[1].Value;
            }
            intTextDic.Add(cnt, (string[])intstrs.Clone());
            orgTextDic.Add(cnt, (string[])orgstrs.Clone());
            key.Tag = cnt++;

            return cnt;
        }
        private int proc_entry(string[] inttext, string[] orgtext, int cnt, string app_name, string key_name, TreeNode node, int no)
        {
            // Takes each quoted string not starting with ';' or ','; as with quest hints, the
            // line's markers share one id.
            Regex rgx = new Regex(@"""([^;,].*?)""");
            MatchCollection mac = rgx.Matches(inttext[no]); // note: inttext内のtext数
            TreeNode key = node.Nodes.Add(key_name);
            string s = IniFileHandler.GetString(app_name, key_name, orgtext);
            MatchCollection maco = rgx.Matches(s);      // note: orgtext内のtext数
            string[] intstrs = new string[mac.Count];
            string[] orgstrs = new string[mac.Count];

            for (int i = 0; i < mac.Count; i++)
            {
                string mark = @"""" + replaceMarkS + cnt.ToString() + replaceMarkE + @"""";
                inttext[no] = rgx.Replace(inttext[no], mark, 1);
                intstrs[i] = mac[i].Groups[1].Value;
                orgstrs[i] = maco[i].Groups[1].Value;
            }
            intTextDic.Add(cnt, (string[])intstrs.Clone());
            orgTextDic.Add(cnt, (string[])orgstrs.Clone());
            key.Tag = cnt++;

            return cnt;
        }
        // note: アップデート
        public void UpdateTranslation()
        {
            string pat = "(" + replaceMarkS + ")(.*?)(" + replaceMarkE + ")";
            for (int l = 0; l < intText.Length; l++)
            {
                // Works on a copy so intText keeps its markers and the update can run again with
                // newer dictionary contents.
                string[] intclone = (string[])intText[l].Clone();
                for (int i = 0; i < intclone.Length; i++)
                {
                    Regex rgx = new Regex(pat);
                    MatchCollection ms = rgx.Matches(intclone[i]);
                    foreach (Match m in ms)
                    {
                        int num = int.Parse(m.Groups[2].Value);
                        foreach (string s in intTextDic[num])
                            intclone[i] = rgx.Replace(intclone[i], s.Replace("$", "$$"), 1);
                    }
                }
                // Encoding.Unicode writes UTF-16 little-endian with a byte-order mark, overwriting
                // the file the lines were loaded from.
                File.WriteAllLines(gamePath + intNames[l], intclone, System.Text.Encoding.Unicode);
            }
        }
    }
}

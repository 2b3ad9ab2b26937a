/*
 * Turns a game localization file in an INI-like layout into an editable tree and two numbered text
 * tables, then writes edited text back. LoadTranslation reads the original copy from the work
 * folder and the live file from the game folder. It then parses the live lines with make_data,
 * which swaps each value for a numbered marker and records the live and original text under that
 * number. move_nodes then regroups sections into categories. UpdateTranslation later puts the
 * current table text in place of every marker and rewrites the live file, so LoadTranslation must
 * have succeeded first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace TranslationTools1
{
    class TranslationInt1 : ITranslation
    {
        /// <summary>
        /// Both folders are relative to the current working directory; the live file under gamePath
        /// is read and later overwritten, while the .org copy under workPath is only read.
        /// </summary>
        string gamePath = "..\\Builds\\Release\\";
        string workPath = ".\\translation_jp\\";
        /// <summary>
        /// intNames and orgNames are paired by index, and the line arrays are sized from intNames.
        /// </summary>
        string[] intNames = new string[]{
            "ShockGame.int"
        };
        string[] orgNames = new string[]{
            "ShockGame.int.org"
        };
        /// <summary>
        /// Markers wrapping an entry number put in place of values in the live lines; they begin
        /// with ';' so the [^;] checks in the processors skip values already replaced.
        /// </summary>
        private static string replaceMarkS = ";##S##;";
        private static string replaceMarkE = ";##E##;";
        /// <summary>
        /// A second marker pair wraps a speaker's position in the distinct-speaker list; the
        /// text-marker pattern in UpdateTranslation cannot match it.
        /// </summary>
        private static string replaceMarkS2 = ";S##S##;";
        private static string replaceMarkE2 = ";S##E##;";
        string[][] orgText;
        string[][] intText;
        /// <summary>
        /// Both tables use the entry number cnt assigned during parsing as key, so orgTextDic[n]
        /// and intTextDic[n] hold the original and live text of one entry, one string per repeated
        /// field.
        /// </summary>
        Dictionary<int, string[]> orgTextDic = new Dictionary<int, string[]>();
        Dictionary<int, string[]> intTextDic = new Dictionary<int, string[]>();
        TreeNode rootNode = new TreeNode("BioShock");
        /// <summary>
        /// Line index of the subtitles line whose speakers were marked, and the table key of its
        /// speaker list; -1 until proc_speaker runs, and only the last such line is kept.
        /// </summary>
        int speakerIdx = -1;
        int speakerDicIdx = -1;
        /// <summary>
        /// Section names that move_nodes moves into category nodes; matching ignores case and names
        /// absent from the file are skipped.
        /// </summary>
        string[] subtitlesAppName = new string[]{
            "SubtitleManager",
            "TrainingMessageManager"
        };
        string[] plasmidAppName = new string[]{
            "AirBlast",
            "AirBlastAbility",
            "BerserkRage",
            "BerserkRageAbility",
            "DecoyHuman",
            "DecoyHumanAbility",
            "ElectricBolt",
            "ElectricBoltAbility",
            "Incineration",
            "IncinerationAbility",
            "IcicleAssault",
            "IcicleAssaultAbility",
            "InsectSwarmPlasmid",
            "InsectSwarmAbility",
            "SecurityBeacon",
            "SecurityBeaconAbility",
            "SpringboardTrap",
            "SpringboardTrapAbility",
            "SummonProtector",
            "SummonProtectorAbility",
            "Telekinesis",
            "TelekinesisAbility",
        };
        string[] geneAppName = new string[]{
            "AlarmExpert",
            "ArmoredBody",
            "BioAmmoEfficiency",
            "BloodLust",
            "BoozeHound",
            "ChameleonBlood",
            "ChargedBursts",
            "DeepResearcher",
            "EfficientCrafter",
            "ElectricBody",
            "ElectronicsExpert",
            "EyeForDetail",
            "ExtendedShutdown",
            "FastTwitch",
            "FreezingNimbus",
            "GeneticHacker",
            "HackingExpert",
            "HealthyConsumer",
            "MachineBully",
            "MedHypoOmnisynthesis",
            "MedicineFriendly",
            "MeleeMaster",
            "NearSightedCameras",
            "OrganicPockets",
            "ProlificCrafter",
            "SecuritySystemsExpert",
            "ShorterAlarm",
            "SlowFlow",
            "SneakAttack",
            "StationExpert",
            "SuperHeated",
            "ThoroughScavenger",
            "VendingExpert",
        };
        string[] weaponAppName = new string[]{
            "ChemicalThrower",
            "ChemicalThrower_IonicGel",
            "ChemicalThrower_Kerosene",
            "ChemicalThrower_LiquidNitrogen",
            "Crossbow",
            "Crossbow_Bolt",
            "Crossbow_SuperHeatedBolt",
            "Crossbow_TrapBolt",
            "Film",
            "GrenadeLauncher",
            "GrenadeLauncher_FragGrenade",
            "GrenadeLauncher_RPG",
            "GrenadeLauncher_StickyGrenade",
            "MachineGun",
            "MachineGun_ArmorPiercingBullet",
            "MachineGun_Bullet",
            "MachineGun_FrozenBullet",
            "Pistol",
            "Pistol_AntiPersonnel",
            "Pistol_ArmorPiercing",
            "Pistol_Bullet",
            "ResearchCamera",
            "Shotgun",
            "Shotgun_00Buck",
            "Shotgun_HighExplosiveBuck",
            "Shotgun_IonicBuck",
            "Wrench",
            "WrenchAmmo",
        };
        string[] itemAppName = new string[]{
            "ActiveGeneticSlotUpgrade",
            "EngineeringGeneticSlotUpgrade",
            "PhysicalGeneticSlotUpgrade",
            "WeaponsGeneticSlotUpgrade",
            "HealthUpgrade",
            "BioAmmoUpgrade",
            "AutoHack",
        };

        public TreeNode GetTreeNode()
        {
            return rootNode;
        }

        /// <summary>
        /// The tables are returned by reference, so edits made by callers are what
        /// UpdateTranslation writes.
        /// </summary>
        public Dictionary<int, string[]> GetOriginalText()
        {
            return orgTextDic;
        }

        public Dictionary<int, string[]> GetTranslationText()
        {
            return intTextDic;
        }

        public void LoadTranslation()
        {
            orgText = new string[intNames.Length][];
            intText = new string[intNames.Length][];
            // ファイル読み込み
            try
            {
                for (int i = 0; i < intNames.Length; i++)
                {
                    orgText[i] = File.ReadAllLines(workPath + orgNames[i]);
                    intText[i] = File.ReadAllLines(gamePath + intNames[i]);
                }
            }
            catch (Exception e)
            {
                // Any read failure, a missing file included, shows the message, asks the
                // application to exit and returns before parsing, leaving the tables empty.
                MessageBox.Show(e.Message, "強制終了");
                Application.Exit();
                return;
            }
            // ノードのテキストを読み込み
            int cnt = 0;
            // Only the first file's lines are parsed; numbering starts at 0 and intText[0] is
            // rewritten in place through the ref parameter.
            TreeNode node = make_data("その他", ref rootNode, ref intText[0], orgText[0], ref cnt);
            // Each call inserts its category at the top of the root, so the final order is 字幕,
            // プラスミド, ジントニック, 武器, 商品, then その他.
            move_nodes(node, "商品", itemAppName);
            move_nodes(node, "武器", weaponAppName);
            move_nodes(node, "ジントニック", geneAppName);
            move_nodes(node, "プラスミド", plasmidAppName);
            move_nodes(node, "字幕", subtitlesAppName);
        }

        /// <summary>
        /// Adds a child named name under tree, a node per section header beneath it and one child
        /// per processed key; cnt ends past every number used, and the added node is returned.
        /// </summary>
        private TreeNode make_data(string name, ref TreeNode tree, ref string[] inttext, string[] orgtext, ref int cnt)
        {
            // rgx matches a header such as [SubtitleManager] after leading tabs; rgx2 splits Key =
            // value into key and value, dropping spaces around the equals sign.
            Regex rgx = new Regex(@"^[\t]*\[(.*)\]");
            Regex rgx2 = new Regex(@"^[\t]*(.*?)\s*=\s*(.*)");
            string app_name, key_name, data;
            TreeNode addnode = tree.Nodes.Add(name);
            for (int l = 0; l < inttext.Length; l++)
            {
                string trimmed_str = inttext[l].TrimStart();
                // Lines that are blank or start with ';' or '#' after trimming are comments,
                // skipped here and inside sections.
                if (trimmed_str == "" || trimmed_str[0] == ';' || trimmed_str[0] == '#')
                    continue;
                if (rgx.Match(inttext[l]).Success)
                {
                    app_name = rgx.Match(inttext[l]).Groups[1].Value;
                    TreeNode new_node = addnode.Nodes.Add(app_name);
                    int sub_l = l + 1;
                    for (int i = 1; l + i < inttext.Length; i++)
                    {
                        sub_l = l + i;
                        trimmed_str = inttext[sub_l].TrimStart();
                        if (trimmed_str == "" || trimmed_str[0] == ';' || trimmed_str[0] == '#')
                            continue;
                        if (rgx.Match(inttext[sub_l]).Success)
                        {
                            break;
                        }
                        else if (rgx2.Match(inttext[sub_l]).Success)
                        {
                            key_name = rgx2.Match(inttext[sub_l]).Groups[1].Value;
                            data = rgx2.Match(inttext[sub_l]).Groups[2].Value;
                            switch (key_name.ToLower())
                            {
                                case "subtitles":
                                    cnt = proc_subtitlemanager(inttext, orgtext, cnt, app_name, key_name, new_node, sub_l);
                                    cnt = proc_speaker(inttext, orgtext, cnt, app_name, key_name, new_node, sub_l);
                                    break;
                                case "trainingmessages":
                                case "trainingtips":
                                    cnt = proc_training(inttext, orgtext, cnt, app_name, key_name, new_node, sub_l);
                                    break;
                                default:
                                    cnt = proc_default(inttext, orgtext, cnt, rgx2, app_name, key_name, data, new_node, sub_l);
                                    break;
                            }
                        }
                    }
                    // A section with no key lines has no children and is dropped.
                    if (new_node.Nodes.Count == 0)
                        new_node.Remove();
                    // Setting l to sub_l - 1 makes the outer l++ land on the next header; a
                    // section ending at the file end leaves l on its last line, which rgx does not
                    // match.
                    l = sub_l - 1;
                }
            }
            return addnode;
        }

        /// <summary>
        /// Handles a plain key: with cnt 5, a tab-indented Title = Hello becomes
        /// Title=;##S##;5;##E##; (leading tabs lie outside the groups and are dropped), Hello goes
        /// to intTextDic[5], the original value to orgTextDic[5], and 6 is returned.
        /// </summary>
        private int proc_default(string[] inttext, string[] orgtext, int cnt, Regex rgx2, string app_name, string key_name, string data, TreeNode node, int no)
        {
            TreeNode new_node;
            string mark = "$1=" + replaceMarkS + cnt.ToString() + replaceMarkE;
            inttext[no] = rgx2.Replace(inttext[no], mark);
            new_node = node.Nodes.Add(key_name);
            string[] data_tmp = { data };
            // Copies are stored because data_tmp is overwritten before the second Add.
            intTextDic.Add(cnt, (string[])data_tmp.Clone());
            data_tmp[0] = IniFileHandler.GetString(app_name, key_name, orgtext);
            orgTextDic.Add(cnt, (string[])data_tmp.Clone());
            new_node.Tag = cnt++;
            return cnt;
        }

        /// <summary>
        /// Handles a subtitles line of repeated (Text="..."...") entries: all get marker number
        /// cnt, their texts are stored as one array under cnt, and the speaker after each original
        /// text goes under cnt + 1 in both tables with no tree node; returns cnt + 2.
        /// </summary>
        private int proc_subtitlemanager(string[] inttext, string[] orgtext, int cnt, string app_name, string key_name, TreeNode node, int no)
        {
            //-Text="*「ダンカンのことで話があるの　／‘There’s whatcha come to talk to me about, now isn’t it?'",Speaker="FT_ANDREW_YARROW"
            Regex rgx = new Regex(@"\([Tt]ext=""([^;].*?)""(.*?)(""\))"); // ダンカンのことで話があるの　／‘There’s whatcha come to talk to me about, now isn’t it?'
            Regex rgx2 = new Regex(@"[Ss]peaker=""([^;].*?)""(,|\))"); // FT_ANDREW_YARROW
            MatchCollection mcs = rgx.Matches(inttext[no]);
            // org用
            TreeNode new_node = node.Nodes.Add("Text");
            string orgtext_data = IniFileHandler.GetString(app_name, key_name, orgtext);
            // Original entries are paired with live ones by position, so the original value needs
            // at least as many entries.
            MatchCollection mco = rgx.Matches(orgtext_data);
            String[] intstrs = new String[mcs.Count];
            String[] orgstrs = new String[mcs.Count];
            String[] speakers = new String[mcs.Count];
            for (int i = 0; i < mcs.Count; i++)
            {
                string mark = @"(text=""" + replaceMarkS + cnt.ToString() + replaceMarkE + @"""$2"")";
                // Count 1 replaces the first unmarked entry, since the marker begins with ';' and
                // rgx requires [^;]; the key is written back as lower-case text.
                inttext[no] = rgx.Replace(inttext[no], mark, 1);
                intstrs[i] = mcs[i].Groups[1].Value;
                orgstrs[i] = mco[i].Groups[1].Value;
                // スピーカー用
                Match ret = rgx2.Match(mco[i].Groups[2].Value);
                // An original entry with no speaker after it leaves a null slot.
                if (ret.Success)
                {
                    speakers[i] = ret.Groups[1].Value;
                }
            }
            intTextDic.Add(cnt, (string[])intstrs.Clone());
            orgTextDic.Add(cnt, (string[])orgstrs.Clone());
            new_node.Tag = cnt++;
            // org用
            intTextDic.Add(cnt, (string[])speakers.Clone());
            orgTextDic.Add(cnt, (string[])speakers.Clone());
            cnt++;
            return cnt;
        }

        /// <summary>
        /// Collects the distinct speaker names from the live line and from the same line index of
        /// the original lines, stores each list under cnt, replaces each live Speaker="name" with a
        /// marker holding the name's list position, and records line and key for UpdateTranslation.
        /// </summary>
        private int proc_speaker(string[] inttext, string[] orgtext, int cnt, string app_name, string key_name, TreeNode node, int no)
        {
            Regex rgx = new Regex(@"[Ss]peaker=""([^;].*?)"""); // FT_LILITH_512
            MatchCollection[] mcs = new MatchCollection[2];
            mcs[0] = rgx.Matches(inttext[no]);
            mcs[1] = rgx.Matches(orgtext[no]);
            TreeNode new_node = node.Nodes.Add("Speaker");
            Dictionary<string, string>[] distinct_speakers = new Dictionary<string, string>[2];
            distinct_speakers[0] = new Dictionary<string, string>();
            distinct_speakers[1] = new Dictionary<string, string>();
            for (int i = 0; i < 2; i++)
            {
                String[] speaker = new String[mcs[i].Count];
                int idx = 0;
                foreach (Match mc in mcs[i])
                {
                    speaker[idx] = mc.Groups[1].Value;
                    try
                    {
                        // Keys and values are the same name, so one entry is kept per distinct
                        // speaker.
                        if (distinct_speakers[i].ContainsValue(speaker[idx]) == false)
                        {
                            distinct_speakers[i].Add(speaker[idx], speaker[idx]);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // ダンカンのスピーカーデータに問題
                        // ducan_goat
                        // FT_DUCAN
                        // とりあえず無視
                    }
                    idx++;
                }
                String[] speakers = new String[distinct_speakers[i].Count];
                int j = 0;
                foreach (KeyValuePair<String, String> pair in distinct_speakers[i])
                {
                    speakers[j++] = pair.Value;
                }
                //dic登録
                if (i == 0)
                {
                    intTextDic.Add(cnt, (string[])speakers.Clone());
                    for (int j2 = 0; j2 < speakers.Length; j2++)
                    {
                        // With names A and B, Speaker="A" becomes ;S##S##;0;S##E##; and
                        // Speaker="B" becomes ;S##S##;1;S##E##; everywhere on the line.
                        Regex rgx2 = new Regex(@"[Ss]peaker=""" + speakers[j2] + @"""");
                        string mark = replaceMarkS2 + j2.ToString() + replaceMarkE2;
                        //file書き換え
                        inttext[no] = rgx2.Replace(inttext[no], mark);
                    }
                }
                else
                {
                    orgTextDic.Add(cnt, (string[])speakers.Clone());
                }
            }
            speakerIdx = no;
            speakerDicIdx = cnt;
            new_node.Tag = cnt++;
            return cnt;
        }

        /// <summary>
        /// Handles training keys: each Text or TextPC value ending in ',', '),' or ')' is replaced
        /// by a marker with number cnt, keeping key and terminator; live and original values are
        /// stored as arrays under cnt, and cnt + 1 is returned.
        /// </summary>
        private int proc_training(string[] inttext, string[] orgtext, int cnt, string app_name, string key_name, TreeNode node, int no)
        {
            //-Text="キャラクタを視認すると、命中率に補正が入ります",
            //-TextPC="ENEMIES HAVE MORE ACCURATE AIM WHEN THEY ARE ON THE SCREEN.",
            Regex rgx = new Regex(@"([Tt]ext|[Tt]ext[Pp][Cc])=""([^;].*?)""(,|\),|\))"); // キャラクタを視認すると、命中率に補正が入ります
            MatchCollection mcs = rgx.Matches(inttext[no]);
            // org用
            TreeNode new_node = node.Nodes.Add(key_name);
            string orgtext_data = IniFileHandler.GetString(app_name, key_name, orgtext);
            MatchCollection mco = rgx.Matches(orgtext_data);
            String[] intstrs = new String[mcs.Count];
            String[] orgstrs = new String[mcs.Count];
            for (int i = 0; i < mcs.Count; i++)
            {
                string mark = @"$1=""" + replaceMarkS + cnt.ToString() + replaceMarkE + @"""$3";
                //file書き換え
                inttext[no] = rgx.Replace(inttext[no], mark, 1);
                intstrs[i] = mcs[i].Groups[2].Value;
                orgstrs[i] = mco[i].Groups[2].Value;
            }
            //dicにデータ登録
            intTextDic.Add(cnt, (string[])intstrs.Clone());
            // org用
            orgTextDic.Add(cnt, (string[])orgstrs.Clone());
            new_node.Tag = cnt++;
            return cnt;
        }

        /// <summary>
        /// Inserts a category node named app_name at the top of node's parent and moves in each
        /// child of node whose text matches a name in txt, ignoring case; the category is created
        /// even when nothing matches, and exceptions are swallowed.
        /// </summary>
        private void move_nodes(TreeNode node, string app_name, string[] txt)
        {
            try
            {
                TreeNode new_node = node.Parent.Nodes.Insert(0, app_name);
                // Matches are collected first so the child list is not changed while being
                // indexed.
                List<TreeNode> remove_nodes = new List<TreeNode>();
                for (int i = 0; i < txt.Length; i++)
                {
                    for (int j = 0; j < node.Nodes.Count; j++)
                    {
                        if (node.Nodes[j].Text.ToLower() == txt[i].ToLower())
                        {
                            remove_nodes.Add(node.Nodes[j]);
                        }
                    }
                }
                foreach (TreeNode t in remove_nodes)
                {
                    t.Remove();
                    new_node.Nodes.Add(t);
                }
            }
            catch (Exception)
            {
                // プラズミドでバグ発生するので、とりあえず無視
            }
        }


        /// <summary>
        /// Rebuilds the live file from the marked lines and the current intTextDic, so edits made
        /// through GetTranslationText are what gets written.
        /// </summary>
        public void UpdateTranslation()
        {
            //置き換えルールを生成
            string replace_rule = @"(" + replaceMarkS + ")(.*?)(" + replaceMarkE + ")";

            //旧種類の数を記憶
            int idx_old = -1;

            //書き換え
            for (int i = 0; i < intText.Length; i++)
            {
                // Working on a copy keeps intText marked, so this can run repeatedly; the result
                // overwrites the live file under gamePath as UTF-16 (Encoding.Unicode).
                string[] lines = (string[])intText[i].Clone();

                for (int j = 0; j < lines.Length; j++)
                {
                    Regex rgx = new Regex(replace_rule);
                    MatchCollection mcs = rgx.Matches(lines[j]);
                    //書き換え
                    foreach (Match mc in mcs)
                    {
                        int idx_new = int.Parse(mc.Groups[2].Value);
                        // idx_old carries across matches, lines and files; markers sharing one
                        // number are all filled on the first match, and later matches with that
                        // number are skipped. Three markers numbered 7 receive intTextDic[7][0],
                        // [1] and [2] in turn.
                        if (idx_new != idx_old)
                        {
                            idx_old = idx_new;
                            foreach (string str in intTextDic[idx_new])
                            {
                                // Count 1 replaces the leftmost remaining marker, and '$' is
                                // doubled so Regex.Replace inserts it literally.
                                lines[j] = rgx.Replace(lines[j], str.Replace("$", "$$"), 1);
                            }
                        }
                    }
                    //書き換え - speaker - 2回目
                    if (speakerIdx == j)
                    {
                        // Only the line recorded by proc_speaker gets speaker markers restored,
                        // each from its position in intTextDic[speakerDicIdx]; a speakerIdx of -1
                        // never matches.
                        string[] speakers = intTextDic[speakerDicIdx];
                        for (int i2 = 0; i2 < speakers.Length; i2++)
                        {
                            string rule2 = @"(" + replaceMarkS2 + @")(" + i2.ToString() + @")(" + replaceMarkE2 + @")";
                            Regex rgx2 = new Regex(rule2);
                            lines[j] = rgx2.Replace(lines[j], @"Speaker=""" + speakers[i2].Replace("$", "$$") + @"""");
                        }
                    }
                }

                //書き込み
                File.WriteAllLines(gamePath + intNames[i], lines, Encoding.Unicode);
            }
        }
    }
}

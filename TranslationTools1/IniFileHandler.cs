/*
 * Looks up INI-style values either through Win32 private-profile functions that read a file on
 * disk, or with GetString, which scans lines already held in memory. GetString first finds the
 * section, then searches only that section's lines for the key, and returns an empty string when
 * either is absent.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

internal class IniFileHandler
{
    [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
    public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

    [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringA", CharSet = CharSet.Ansi)]
    public static extern uint GetPrivateProfileStringByByteArray(string lpAppName, string lpKeyName, string lpDefault, byte[] lpReturnedString, uint nSize, string lpFileName);

    [DllImport("KERNEL32.DLL", CharSet = CharSet.Ansi)]
    public static extern uint GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);

    [DllImport("KERNEL32.DLL")]
    public static extern uint WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

    public static string GetString(string appName, string keyName, string[] text)
    {
        Regex rgx1 = new Regex(@"^\s*\[(.*)\]");
        Regex rgx2 = new Regex(@"(.*?)=(.*)");

        // note: [appName] を探す
        int s = -1;
        // e starts past the last line, so a matching section with no later header runs to the end
        // of the text.
        int e = text.Length;

        for (int i = 0; i < text.Length; i++)
        {
            Match ma1 = rgx1.Match(text[i]);
            if (ma1.Success)
            {
                if (text[i].Trim().StartsWith(";"))
                    continue;

                // Section names compare case-insensitively and only the first match is kept; any
                // later header, even a repeat of appName, ends the section.
                if (ma1.Groups[1].ToString().ToLower() == appName.ToLower() && s == -1)
                    s = i;
                else if (s != -1)
                {
                    e = i;
                    break;
                }
            }
        }

        if (s == -1)
            return "";

        // note: (keyName) と (value) を探す
        for (int i = s; i < e; i++)
        {
            Match ma2 = rgx2.Match(text[i]);
            if (ma2.Success)
            {
                string key = ma2.Groups[1].ToString().Trim().ToLower();
                if (key.StartsWith(";"))
                    continue;

                // Keys compare trimmed and case-insensitively, but the value comes back untrimmed:
                // "Name = Foo" yields " Foo".
                if (key == keyName.ToLower())
                    return ma2.Groups[2].ToString();
            }
        }

        return "";
    }
}

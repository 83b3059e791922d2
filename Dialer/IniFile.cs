using System;
using System.Collections.Generic;
using System.IO;

namespace Dialer
{
    /// <summary>
    /// Ini file read and written in managed code, as the kernel32 profile calls do it: sections and
    /// keys ignore case, a missing file, section or key reads as "", a write keeps the rest of the
    /// file and is skipped when the folder does not exist.
    /// </summary>
    public class IniFile
    {
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        // Index of the key's line or -1; end is where a new key of the section goes, -1 with no section.
        private int FindKey(List<string> lines, string Section, string Key, out int end)
        {
            bool inSection = false;
            end = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string l = lines[i].Trim();
                if (l.StartsWith("["))
                {
                    inSection = l.Trim('[', ']', ' ').Equals(Section, StringComparison.OrdinalIgnoreCase);
                    if (inSection) end = i + 1;
                }
                else if (inSection && l.Length > 0)
                {
                    end = i + 1;
                    int eq = l.IndexOf('=');
                    if (eq > 0 && l.Substring(0, eq).Trim().Equals(Key, StringComparison.OrdinalIgnoreCase)) return i;
                }
            }
            return -1;
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = ReadLines();
            int end;
            int i = FindKey(lines, Section, Key, out end);
            if (i >= 0) lines[i] = Key + "=" + Value;
            else if (end >= 0) lines.Insert(end, Key + "=" + Value);
            else
            {
                lines.Add("[" + Section + "]");
                lines.Add(Key + "=" + Value);
            }
            try
            {
                File.WriteAllLines(path, lines);
            }
            catch (DirectoryNotFoundException)
            {
                System.Diagnostics.Debug.WriteLine("IniWriteValue - no folder: " + path);
            }
        }

        public string IniReadValue(string Section, string Key)
        {
            List<string> lines = ReadLines();
            int end;
            int i = FindKey(lines, Section, Key, out end);
            return i < 0 ? "" : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }
    }
}

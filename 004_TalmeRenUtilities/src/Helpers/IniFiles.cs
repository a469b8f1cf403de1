/*
 * Reads and writes key=value lines under [section] headers in a UTF-8 text file. Each call rereads
 * the whole file, and no state is kept besides the path. FindSection and FindKey locate lines by
 * case-insensitive match. IniWriteValue replaces the found line, inserts into an existing section
 * or appends a new section, and then writes every line back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// Ini 配置文件读写（[节] 下的 键=值），写入时保留文件中的其他内容
    /// </summary>
    public class IniFiles
    {
        private readonly string path;

        public IniFiles(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// 读取值；文件、节或键不存在时返回空字符串
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            List<string> lines = new List<string>(File.ReadAllLines(path, Encoding.UTF8));
            int index = FindKey(lines, section, key);
            if (index < 0)
            {
                return string.Empty;
            }
            string line = lines[index];
            // The value is everything after the first '=', trimmed, so the line "a = b=c" reads as
            // "b=c".
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// 写入值；文件、节或键不存在时创建
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
            string entry = key + "=" + value;
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                // The whole line is replaced, so the spacing around the old '=' is not kept.
                lines[index] = entry;
            }
            else
            {
                int sectionIndex = FindSection(lines, section);
                if (sectionIndex < 0)
                {
                    // A missing section is appended at the end of the file together with its
                    // entry.
                    lines.Add("[" + section + "]");
                    lines.Add(entry);
                }
                else
                {
                    // The entry goes after the section's last non-blank line.
                    int insertAt = sectionIndex + 1;
                    // Example: for the lines [s], a=1, a blank line and [t], insertAt ends at 2,
                    // which puts the entry before the blank line; comment lines count as
                    // non-blank.
                    for (int i = sectionIndex + 1; i < lines.Count && !IsSection(lines[i]); i++)
                    {
                        if (lines[i].Trim().Length > 0)
                        {
                            insertAt = i + 1;
                        }
                    }
                    lines.Insert(insertAt, entry);
                }
            }
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }

        private static bool IsSection(string line)
        {
            string trimmed = line.Trim();
            return trimmed.StartsWith("[") && trimmed.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                // Case and spaces inside the brackets are ignored, so "[ Main ]" matches main.
                if (IsSection(lines[i]) && string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int sectionIndex = FindSection(lines, section);
            if (sectionIndex < 0)
            {
                return -1;
            }
            // The search stops at the next section header, and if a key repeats, the first
            // matching line wins.
            for (int i = sectionIndex + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                int equals = lines[i].IndexOf('=');
                // equals > 0 skips lines that begin with '=', and lines whose first non-blank
                // character is ';' are treated as comments.
                if (equals > 0 && !lines[i].TrimStart().StartsWith(";")
                    && string.Equals(lines[i].Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

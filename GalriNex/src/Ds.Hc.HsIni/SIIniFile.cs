/*
 * Reads and writes single key=value entries in an INI file, re-reading the whole file on every
 * call. On writes it rewrites the file as UTF-8 without a byte-order mark. Find locates either the
 * key's line inside the named section or the place where a new key should go, and IsKey decides
 * whether that line really holds the key. Section and key names match case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ds.Hc.HsIni
{
    /// <summary>
    /// INI文件读写：[节] 下的 键=值。kernel32 的 profile 函数在 Mono 下不存在，所以直接读写文件。
    /// </summary>
    public static class SIIniFile
    {
        public static string GetLocalSysParam(string section, string key, string def, string fileName)
        {
            // A missing file behaves like an empty one, so def is returned.
            string[] lines = File.Exists(fileName) ? File.ReadAllLines(fileName, Encoding.UTF8) : new string[0];
            int at = Find(lines, section, key);
            // Everything after the first '=' is the value, trimmed, so "a = x=y" gives "x=y".
            return IsKey(lines, at, key) ? lines[at].Substring(lines[at].IndexOf('=') + 1).Trim() : def;
        }

        public static void SetLocalSysParam(string section, string key, string value, string fileName)
        {
            List<string> lines = new List<string>(File.Exists(fileName) ? File.ReadAllLines(fileName, Encoding.UTF8) : new string[0]);
            int at = Find(lines, section, key);
            if (IsKey(lines, at, key))
            {
                lines[at] = key + "=" + value;
            }
            else if (at >= 0)
            {
                // Inserting where the section ends keeps the key inside it; when the section is
                // last, at equals the line count and Insert appends.
                lines.Insert(at, key + "=" + value);
            }
            else
            {
                // When the section does not exist, it is created at the end of the file.
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            File.WriteAllLines(fileName, lines, new UTF8Encoding(false));
        }

        /// <summary>
        /// The line of the key in the section, else where the section ends (a new key goes there), else -1.
        /// </summary>
        static int Find(IList<string> lines, string section, string key)
        {
            int end = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string text = lines[i].Trim();
                if (text.StartsWith("["))
                {
                    if (end >= 0)
                    {
                        // Reaching the next header after our section returns that header's line as
                        // the insert point. Example: for [Wxpay], a=1, [Other] and key b, Find
                        // returns 2.
                        return i;
                    }
                    if (string.Equals(text.Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                    {
                        end = lines.Count;
                    }
                }
                else if (end >= 0 && IsKey(lines, i, key))
                {
                    return i;
                }
            }
            return end;
        }

        static bool IsKey(IList<string> lines, int at, string key)
        {
            // at may be -1 or the line count, so bounds are checked before indexing; a line
            // starting with '=' has eq 0 and is never a key.
            int eq = at >= 0 && at < lines.Count ? lines[at].IndexOf('=') : -1;
            return eq > 0 && string.Equals(lines[at].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase);
        }
    }
}

// Stand-in for the outside LocalizationLib library: looks up display texts by key in the string
// table that ships with the program, Language/Strings.txt beside the program (one language).
// File format: UTF-8 text, one "key=text" per line; the key ends at the first '='; key and text
// are trimmed; blank lines and lines starting with '#' are skipped; a later line with the same
// key wins; a line with an empty text is skipped. The file is read once, on the first lookup;
// a missing file gives an empty table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LocalizationLib
{
    public static class LocalizationManager
    {
        private static readonly Lazy<Dictionary<string, string>> table = new Lazy<Dictionary<string, string>>(Load);

        /// <summary>
        /// The text for a key, or the key itself when the table has no such key.
        /// </summary>
        public static string GetString(string key)
        {
            if (key == null)
            {
                return null;
            }
            string text;
            return table.Value.TryGetValue(key, out text) ? text : key;
        }

        private static Dictionary<string, string> Load()
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.Ordinal);
            string path = Path.Combine(AppContext.BaseDirectory, "Language", "Strings.txt");
            if (!File.Exists(path))
            {
                return result;
            }
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                int split = line.IndexOf('=');
                if (split <= 0)
                {
                    continue;
                }
                string key = line.Substring(0, split).Trim();
                string text = line.Substring(split + 1).Trim();
                if (key.Length > 0 && text.Length > 0)
                {
                    result[key] = text;
                }
            }
            return result;
        }
    }
}

// Stand-in for the engine's PlayerPrefs: the string key/value pairs the game keeps, in a text file
// (EngineHost.PlayerPrefsPath), read on first use and written on every change, so saves survive a
// restart. One pair a line: type letter (s), key and value, tab-separated, with \\ \t \n \r
// escaped.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> s_prefs;

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return TryGet(key, 's', out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }

        public static void Save()
        {
            Write();
        }

        // Forget the cached pairs; the next use reads the file again.
        internal static void DropCache()
        {
            s_prefs = null;
        }

        static Dictionary<string, KeyValuePair<char, string>> Prefs
        {
            get
            {
                if (s_prefs == null)
                {
                    s_prefs = new Dictionary<string, KeyValuePair<char, string>>();
                    string path = EngineHost.PlayerPrefsPath;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3 && parts[0].Length == 1)
                            {
                                s_prefs[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                            }
                        }
                    }
                }
                return s_prefs;
            }
        }

        static bool TryGet(string key, char type, out string value)
        {
            if (Prefs.TryGetValue(key, out KeyValuePair<char, string> pair) && pair.Key == type)
            {
                value = pair.Value;
                return true;
            }
            value = null;
            return false;
        }

        static void Set(string key, char type, string value)
        {
            Prefs[key] = new KeyValuePair<char, string>(type, value);
            // Every change rewrites the file at once, while Unity keeps changes in memory until
            // Save is called or the application quits.
            Write();
        }

        static void Write()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> pair in Prefs)
            {
                text.Append(pair.Value.Key).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value.Value)).Append('\n');
            }
            string path = EngineHost.PlayerPrefsPath;
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, text.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char next = s[++i];
                    result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}

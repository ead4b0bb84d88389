// Stand-in for the Unity engine's PlayerPrefs: a key-value store that Save() writes to a file,
// and that is read back from that file at its first use in a later run.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string file = "playerprefs.txt";
        private static Dictionary<string, object> store;

        // the file the store is kept in, by default in the working folder; pointing it anew drops what was read
        public static string path { get { return file; } set { file = value; store = null; } }

        private static Dictionary<string, object> Store()
        {
            if (store == null)
            {
                store = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    // one line a key: key, int or float, value
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] parts = line.Split('\t');
                        store[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture) : (object)float.Parse(parts[2], CultureInfo.InvariantCulture);
                    }
                }
            }
            return store;
        }

        public static void SetInt(string key, int value)
        {
            Store()[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Store()[key] = value;
        }

        // 0 where the key has no int
        public static int GetInt(string key)
        {
            return Store().TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        // 0 where the key has no float
        public static float GetFloat(string key)
        {
            return Store().TryGetValue(key, out object value) && value is float f ? f : 0f;
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Store())
            {
                lines.Add(pair.Key + "\t" + (pair.Value is int ? "int" : "float") + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value));
            }
            File.WriteAllLines(file, lines);
        }
    }
}

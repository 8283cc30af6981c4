// Stand-in for the Unity engine: PlayerPrefs (kept in a file), Debug, Social and the Android bridge.
// No sign-in service and no Java side exist here: nobody is signed in, so a score report answers
// false, and the Android calls, only reached on Android, return nothing (unpaid). It is not Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values;

        // The file's place: PLAYERPREFS in the environment, else ~/.match3-playerprefs; setting it
        // reads that file.
        public static string path
        {
            get
            {
                return file ?? (file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3-playerprefs"));
            }
            set
            {
                file = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] pair = line.Split('\t');
                            values[pair[0]] = pair[1];
                        }
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : 0;
        }

        // Written through to the file, so nothing is lost when the player quits.
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(path, lines);
        }
    }

    public static class Debug
    {
        // To standard error, so the screen on standard output stays readable.
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class LocalUser
    {
        public string userName = string.Empty;
    }

    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            callback(false);
        }
    }

    public class AndroidJavaObject
    {
        public void Call(string method, params object[] args)
        {
        }

        public T Call<T>(string method, params object[] args)
        {
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string name)
        {
        }

        public T GetStatic<T>(string field)
        {
            return default(T);
        }
    }
}

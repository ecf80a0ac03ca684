// Stand-in for the Unity engine (UnityEngine): Application, Resources, PlayerPrefs (kept in a
// file in the host's data folder) and Debug (to the console).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // The host ends after the current frame.
        public static void Quit()
        {
            Host.QuitRequested = true;
        }

        // The scene is swapped at the end of the current frame.
        public static void LoadLevel(string name)
        {
            Host._pendingLevel = name;
        }

        public static string persistentDataPath
        {
            get { return Host.DataFolder; }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            return _assets.TryGetValue(path, out asset) ? asset : null;
        }
    }

    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static readonly Dictionary<string, int> _values = new Dictionary<string, int>();

        private static string FilePath
        {
            get { return Path.Combine(Host.DataFolder, FileName); }
        }

        internal static void Load()
        {
            _values.Clear();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int split = line.LastIndexOf('=');
                if (split > 0)
                {
                    _values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
                }
            }
        }

        internal static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in _values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return _values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _values[key] = value;
            // Writes the file on every call, where Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            Save();
        }

        public static void DeleteAll()
        {
            _values.Clear();
            Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        /// <summary>
        /// Draws nothing; in Unity the ray shows only in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}

// Stand-in for the Unity engine: time, input, the log, saved preferences, scene loading, devices and
// the attributes the scripts carry. Devices only write a line to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these two keys exist, and Escape gets the value 1 rather than Unity's 27.
        /// </summary>
        None,
        Escape,
    }

    public static class Screen
    {
        /// <summary>
        /// The size is a fixed constant, whereas Unity reads it from the current display.
        /// </summary>
        public const int width = 720;
        public const int height = 1280;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();
        static Queue<Tuple<Vector3, int>> pointer = new Queue<Tuple<Vector3, int>>();
        static bool down, held, up;

        /// <summary>Moves apply at once; each press or release takes a frame of its own.</summary>
        internal static void Enqueue(Vector3 position, int edge)
        {
            pointer.Enqueue(Tuple.Create(position, edge));
        }

        internal static void BeginFrame()
        {
            keysThisFrame = new HashSet<KeyCode>(keysDown);
            keysDown.Clear();
            while (pointer.Count > 0)
            {
                var next = pointer.Dequeue();
                mousePosition = next.Item1;
                if (next.Item2 != 0)
                {
                    down = next.Item2 > 0;
                    up = !down;
                    held = down;
                    break;
                }
            }
        }

        internal static void EndFrame()
        {
            down = false;
            up = false;
        }

        public static bool GetKeyDown(KeyCode key) { return keysThisFrame.Contains(key); }
        /// <summary>
        /// Only button 0 ever reports presses, while Unity also tracks the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }

    /// <summary>Kept in memory and written to playerprefs.txt in the current folder on Save.</summary>
    public static class PlayerPrefs
    {
        public const string FilePath = "playerprefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Contains('\t')))
                        {
                            string[] parts = line.Split('\t');
                            values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                        }
                    }
                }
                return values;
            }
        }

        static string Get(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : null;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            float v;
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) ?? defaultValue;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value ?? string.Empty)));
        }
    }

    public static class Application
    {
        public static void OpenURL(string url) { Console.WriteLine("[device] open URL " + url); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[device] vibrate"); }
    }

    public static class QualitySettings
    {
        static int level = 5;

        public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is thrown away, while Unity keeps it in the attribute's public header
        /// field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }
    }
}

/*
 * Static wrapper over Unity's PlayerPrefs. Each setter writes the value and then calls
 * PlayerPrefs.Save, so every change is flushed at once. The getters pass their defaults through.
 */
using UnityEngine;

namespace ObroVik
{
    public class TTPlayerPrefs
    {
        public static void SetInt(string name, int value)
        {
            PlayerPrefs.SetInt(name, value);
            PlayerPrefs.Save();
        }

        public static void SetFloat(string name, float value)
        {
            PlayerPrefs.SetFloat(name, value);
            PlayerPrefs.Save();
        }

        public static void SetBool(string name, bool value)
        {
            // Bools are stored as 1 or 0. GetBool treats any non-zero int as true, so a key
            // written with SetInt(name, 5) reads back as true.
            PlayerPrefs.SetInt(name, value ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static void SetString(string name, string value)
        {
            PlayerPrefs.SetString(name, value);
            PlayerPrefs.Save();
        }

        public static int GetInt(string name, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(name, defaultValue);
        }

        public static float GetFloat(string name, float defaultValue = 0)
        {
            return PlayerPrefs.GetFloat(name, defaultValue);
        }

        public static bool GetBool(string name, bool defaultValue = false)
        {
            return (PlayerPrefs.GetInt(name, defaultValue ? 1 : 0) != 0);
        }

        public static string GetString(string name, string defaultValue = "")
        {
            return PlayerPrefs.GetString(name, defaultValue);
        }

        /// <summary>
        /// Clears every key, not only those written here, and does not call Save.
        /// </summary>
        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }
    }
}

namespace ObroVik
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using UnityEngine;

    /// <summary>
    /// Lets the debug panels change the live tuning data. A parameter is a public field of
    /// TTDataHolder.currentGeneralData, named as the field.
    /// </summary>
    public class TTDebugManager : MonoBehaviour
    {
        #region Private members

        private TTDataHolder _dataHolder;
        private Dictionary<string, Action> _watchers = new Dictionary<string, Action>();

        /// <summary>
        /// Looked up on first use on the scene object "TTGameManager".
        /// </summary>
        private ScriptableGeneralData GeneralData
        {
            get
            {
                if (!_dataHolder)
                {
                    _dataHolder = GameObject.Find(TTags.TTGameManager).GetComponent<TTDataHolder>();
                }
                return _dataHolder.currentGeneralData;
            }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Converts the text to the field's type ("True"/"False", numbers in invariant culture)
        /// and sets it. An empty value, a value that does not convert or an unknown name leaves
        /// the data as it is.
        /// </summary>
        public void SetParam(string name, string value)
        {
            FieldInfo field = GeneralData.GetType().GetField(name);
            if (field == null || string.IsNullOrEmpty(value))
            {
                return;
            }

            object converted;
            if (!TryConvert(value, field.FieldType, out converted))
            {
                Debug.LogError("Debug parameter " + name + " can't take the value \"" + value + "\"");
                return;
            }
            ApplyParam(name, converted);
        }

        /// <summary>
        /// One step up: 1 for whole numbers, 0.1 for the others; a bool flips.
        /// </summary>
        public void IncreaseParam(string name)
        {
            StepParam(name, 1);
        }

        public void DecreaseParam(string name)
        {
            StepParam(name, -1);
        }

        #endregion

        #region Setups

        /// <summary>
        /// Keeps every parameter under the setup name.
        /// </summary>
        public void Save(string setup)
        {
            ScriptableGeneralData data = GeneralData;
            foreach (FieldInfo field in data.GetType().GetFields())
            {
                TTPlayerPrefs.SetString(SetupKey(setup, field.Name), Convert.ToString(field.GetValue(data), CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Puts back the parameters kept under the setup name; a name never saved changes nothing.
        /// </summary>
        public void Load(string setup)
        {
            foreach (FieldInfo field in GeneralData.GetType().GetFields())
            {
                SetParam(field.Name, TTPlayerPrefs.GetString(SetupKey(setup, field.Name), string.Empty));
            }
        }

        #endregion

        #region Watchers

        /// <summary>
        /// The watcher is called each time the parameter is set.
        /// </summary>
        public void RequestWatchParam(string name, Action watcher)
        {
            Action watchers;
            _watchers.TryGetValue(name, out watchers);
            _watchers[name] = watchers + watcher;
        }

        public void RequestUnwatchParam(string name, Action watcher)
        {
            Action watchers;
            if (_watchers.TryGetValue(name, out watchers))
            {
                _watchers[name] = watchers - watcher;
            }
        }

        #endregion

        #region Helpers

        private void StepParam(string name, int direction)
        {
            FieldInfo field = GeneralData.GetType().GetField(name);
            if (field == null)
            {
                return;
            }

            object current = field.GetValue(GeneralData);
            if (current is bool)
            {
                ApplyParam(name, !(bool)current);
            }
            else if (current is int)
            {
                ApplyParam(name, (int)current + direction);
            }
            else if (current is float)
            {
                ApplyParam(name, (float)current + direction * 0.1f);
            }
        }

        private void ApplyParam(string name, object value)
        {
            GeneralData.SetField(name, value);

            Action watchers;
            if (_watchers.TryGetValue(name, out watchers) && watchers != null)
            {
                watchers();
            }
        }

        private static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            if (type == typeof(bool))
            {
                bool b;
                if (bool.TryParse(text, out b))
                {
                    value = b;
                }
            }
            else if (type == typeof(int))
            {
                int i;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    value = i;
                }
            }
            else if (type == typeof(float))
            {
                float f;
                if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    value = f;
                }
            }
            return value != null;
        }

        private static string SetupKey(string setup, string name)
        {
            return "DebugSetup_" + setup + "_" + name;
        }

        #endregion
    }
}

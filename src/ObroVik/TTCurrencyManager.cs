/*
 * Keeps a balance for each currency listed in the ScriptableCurrency asset. On Awake, each balance
 * is loaded from PlayerPrefs under the currency's name, with the asset's initial value as the
 * default. Each successful Earn or Pay writes the new balance back right away and raises the
 * static OnCurrencyUpdated event. The unnamed overloads forward to the first listed currency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    public class TTCurrencyManager : MonoBehaviour
    {
        public ScriptableCurrency scriptableCurrency;
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public static event Action OnCurrencyUpdated = () => { };
        /// <summary>
        /// Keys are the currency names, which also serve as the PlayerPrefs keys.
        /// </summary>
        Dictionary<string, int> Currencies = new Dictionary<string, int>();
        string firstKey = string.Empty;

        // Use this for initialization
        void Awake()
        {
            foreach (ScriptableCurrencyType sct in scriptableCurrency.Currencies)
            {
                // A name repeated in the asset's list makes Dictionary.Add throw
                // ArgumentException.
                Currencies.Add(sct.name, TTPlayerPrefs.GetInt(sct.name, sct.initValue));
            }

            // With no currencies listed, firstKey stays empty and matches no entry, so the unnamed
            // overloads return false or -1.
            if (scriptableCurrency.Currencies.Count > 0)
            {
                firstKey = scriptableCurrency.Currencies[0].name;
            }
        }
        void Update()
        {

        }

        public void Save(string setup)
        {
            // Writes every balance. Each SetInt also saves PlayerPrefs to disk.
            foreach (string key in Currencies.Keys)
            {
                TTPlayerPrefs.SetInt(key, Currencies[key]);
            }
        }

        public bool UseCurrency()
        {
            return (Currencies.Count > 0);
        }

        public bool Earn(string name, int value)
        {
            if (!Currencies.ContainsKey(name))
            {
                return (false);
            }

            Currencies[name] += value;

            TTPlayerPrefs.SetInt(name, Currencies[name]);
            OnCurrencyUpdated();
            return (true);
        }

        public bool Pay(string name, int value)
        {
            // Fails without changing anything when the balance is too low. For example, with a
            // balance of 5, Pay 7 returns false and leaves 5, while Pay 5 returns true and leaves
            // 0.
            if (!Currencies.ContainsKey(name) || Currencies[name] < value)
            {
                return (false);
            }

            Currencies[name] -= value;

            TTPlayerPrefs.SetInt(name, Currencies[name]);
            OnCurrencyUpdated();
            return (true);
        }

        public bool CanAfford(string name, int value)
        {
            if (!Currencies.ContainsKey(name) ||
                Currencies[name] < value)
            {
                return (false);
            }

            return (true);
        }

        public int HowMuch(string name)
        {
            if (Currencies.ContainsKey(name))
            {
                return (Currencies[name]);
            }

            // -1 marks an unknown name, so it can be told apart from a real balance of 0.
            return -1;
        }

        public bool Earn(int value)
        {
            return Earn(firstKey, value);
        }

        public bool Pay(int value)
        {
            return Pay(firstKey, value);
        }

        public bool CanAfford(int value)
        {
            return CanAfford(firstKey, value);
        }

        public int HowMuch()
        {
            return HowMuch(firstKey);
        }
    }
}

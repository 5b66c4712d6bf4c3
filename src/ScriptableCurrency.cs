/*
 * Lists the currencies the game uses, each with a name and a starting value. The list starts empty
 * rather than null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScriptableCurrencyType
{
    public string name;
    public int initValue;
}

[CreateAssetMenu(fileName = "CurrencyData", menuName = "ObroVik/Currency Data", order = 1)]
public class ScriptableCurrency : ScriptableObject
{

    [SerializeField] public List<ScriptableCurrencyType> Currencies = new List<ScriptableCurrencyType>();
	
}

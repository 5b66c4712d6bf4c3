/*
 * Holds the ordered list of level assets. The list starts empty rather than null.
 */
using System.Collections.Generic;
using ObroVik;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelsData", menuName = "ObroVik/Levels Data", order = 1)]
public class ScriptableLevels : ScriptableObject
{
    [SerializeField]
    public List<ScriptableLevel> levels = new List<ScriptableLevel>();
}

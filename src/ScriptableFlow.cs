/*
 * Flow settings for a run: skipping the start or end sequence, the revive limit and whether pause
 * is allowed.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "FlowData", menuName = "ObroVik/Flow Data", order = 1)]
public class ScriptableFlow : ScriptableObject
{
    public bool skipStartSequence;

    public bool skipEndSequence;

    public int allowedRevives = 1;

    public bool allowPause = true;
}

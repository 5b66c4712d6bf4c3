/*
 * HUD options in one asset: which counters and panels appear, whether the music and sound toggles
 * use two buttons, text prefixes for scores, and a game-over coin reward. Prefixes default to
 * empty strings.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "HudData", menuName = "ObroVik/Hud Data", order = 1)]
public class ScriptableHud : ScriptableObject
{
    public bool showLevel;

    public bool showCoins;

    public string scorePrefix = String.Empty;

    public string overlayScorePrefix = String.Empty;

    public string bestScorePrefix = String.Empty;

    public string accumulatedScorePrefix = String.Empty;

    public bool showMockBanner;

    public bool musicToggleIsTwoButtons;

    public bool soundToggleIsTwoButtons;

    public bool showMenuButtonsPanel = true;

    public bool skipScoreOverlay;

    public bool showAccumulatedScore = true;

    public int gameoverRvCoinReward = 10;
}

/*
 * Steps through Unity's quality levels in a loop and shows the current level's index in a child
 * Text. Start reads the active level, and IncreaseQualityLevel moves to the next one, wrapping
 * back to 0 after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualitySettingsButton : MonoBehaviour {
    
    Text text;
    int currentQualityLevel;

    void Start() {
        text = GetComponentInChildren<Text>();
        currentQualityLevel = QualitySettings.GetQualityLevel();
        ShowQualityText();
    }

    public void IncreaseQualityLevel() {
        currentQualityLevel += 1;
        var names = QualitySettings.names;
        // Example: with 6 levels, going up from index 5 gives 6, which is past the last index, so
        // it wraps to 0.
        if (currentQualityLevel > names.Length-1) {
            currentQualityLevel = 0;
        }
        QualitySettings.SetQualityLevel(currentQualityLevel);
        
        ShowQualityText();
    }

    void ShowQualityText() {
        // Shows the numeric index, not the name from QualitySettings.names.
        text.text = currentQualityLevel.ToString();
    }
}

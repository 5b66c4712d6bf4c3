using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DebugData : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later instance replaces the earlier one.
    /// </summary>
    public static DebugData Inst;         // Static instance of DebugData which allows it to be accessed by any other script.

    public GameObject panel;

    public Button openPanelButton;

    bool _active;
    // Use this for initialization
    void Awake()
    {
        Inst = this;
        _active = true;

    }
    void Start()
    {

    }

    void OnDestroy()
    {

    }

    public void OpenPanel()
    {
        panel.SetActive(true);
        openPanelButton.gameObject.SetActive(false);

        // Freezes time-scaled gameplay while the panel is open; ClosePanel restores normal speed.
        Time.timeScale = 0;
    }

    public void ClosePanel()
    {
        panel.SetActive(false);
        openPanelButton.gameObject.SetActive(true);
        Time.timeScale = 1;
    }
}

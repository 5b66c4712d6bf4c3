/*
 * Keeps a target object's active state in step with a child toggle, which starts out matching the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component activates or deactivates an object from a toggle.
/// </summary>
public class DebugTriggerObject : MonoBehaviour
{

    #region Public members

    public GameObject activateObject;

    #endregion

    #region Prvate members

    private Toggle toggle;

    #endregion

    #region MonoBehaviour Methods

    private void Awake()
    {
        toggle = GetComponentInChildren<Toggle>();
        toggle.onValueChanged.AddListener(this.OnToggleValueChanged);
        // Runs after AddListener, so any change made here reaches the listener, which only
        // reapplies the target's current state.
        toggle.isOn = activateObject.activeInHierarchy;

    }

    private void OnDestroy()
    {
        toggle.onValueChanged.RemoveAllListeners();
    }

    #endregion

    private void OnToggleValueChanged(bool val)
    {
        activateObject.SetActive(val); 
    }

}

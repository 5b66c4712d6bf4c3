using UnityEngine;

/// <summary>
/// This behaviour is intended to get "hiding" functionality of its GameObject without creating new behaviours.
/// </summary>
public class HideOnStart : MonoBehaviour
{

    private void Start()
    {
        // The object hides itself in its first frame, so it can be set up active in the editor.
        gameObject.SetActive(false);
    }

}

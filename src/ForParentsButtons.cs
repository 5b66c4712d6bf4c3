/*
 * Opens the terms-of-use or privacy-policy page through Application.OpenURL when the matching
 * public method is called, for example by a UI button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForParentsButtons : MonoBehaviour {
    private static string privacyPolicyURL = "https://publisher.example/privacy_policy_none_multiview.html";
    private static string termsOfUseURL = "https://publisher.example/terms_of_use_none_multiview.html";

    public void TermsOfUseButton()
    {
        Application.OpenURL(termsOfUseURL);
    }

    public void PrivacyPolicyButton()
    {
        Application.OpenURL(privacyPolicyURL);
    }
}

/*
 * Exposes the vibration, music and sound-effect preferences as static properties stored through
 * TTPlayerPrefs. Each one reads as on until it is saved otherwise.
 */
using UnityEngine;
using ObroVik;

public class TTUserSettings
{
    public static bool VibratesOn
    {
        get { return TTPlayerPrefs.GetBool("VibratesOn",true); }
        set { TTPlayerPrefs.SetBool("VibratesOn",value); }
    }

    public static bool MusicOn
    {
        get { return TTPlayerPrefs.GetBool("MusicOn",true); }
        set { TTPlayerPrefs.SetBool("MusicOn", value); }
    }

    public static bool SfxOn
    {
        get { return TTPlayerPrefs.GetBool("SfxOn",true); }
        set { TTPlayerPrefs.SetBool("SfxOn", value); }
    }
}

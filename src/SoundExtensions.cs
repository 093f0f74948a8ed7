/*
 * Keeps the effects and music switches in PlayerPrefs as 1 or 0 and saves immediately on every
 * change. A missing key reads as on. PlayEffect starts the source only when the chosen switch is
 * on.
 */
using UnityEngine;

public static class SoundExtensions
{
    private const string pp_effectsOn = "IsEffectsOn";
    private const string pp_musicOn = "IsMusicOn";

    public static bool IsEffectsOn
    {
        // Any stored value other than 1 reads as off.
        get { return PlayerPrefs.GetInt(pp_effectsOn, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(pp_effectsOn, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool IsMusicOn
    {
        get { return PlayerPrefs.GetInt(pp_musicOn, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(pp_musicOn, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    // isEffect: a sound effect follows the effects switch, otherwise the music switch
    public static void PlayEffect(this AudioSource source, bool isEffect)
    {
        if (isEffect ? IsEffectsOn : IsMusicOn)
        {
            source.Play();
        }
    }
}

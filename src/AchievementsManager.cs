/*
 * Keeps achievement counters in PlayerPrefs under "Achievement_" plus the enum name, for example
 * "Achievement_TIMES_MISS". It works through a lazily created shared instance and saves every
 * write at once.
 */
using UnityEngine;

public class AchievementsManager
{
    private const string pp_achievement = "Achievement_";

    private static AchievementsManager _instance;

    public static AchievementsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AchievementsManager();
            }

            return _instance;
        }
    }

    public void SetParameterValue(AchievementParameters parameter, int value)
    {
        PlayerPrefs.SetInt(pp_achievement + parameter, value);
        PlayerPrefs.Save();
    }

    public void IncrementParameterValue(AchievementParameters parameter)
    {
        // A key never written reads as 0, so the first increment stores 1.
        SetParameterValue(parameter, PlayerPrefs.GetInt(pp_achievement + parameter, 0) + 1);
    }
}

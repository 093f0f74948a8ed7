/// <summary>
/// Achievement counter names, each forming part of a PlayerPrefs key.
/// </summary>
public enum AchievementParameters
{
    UnlockedCharacters,
    TIMES_MISS
}

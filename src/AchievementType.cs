/// <summary>
/// Unlock goal kinds; the values are the SkinTable type numbers that index SkinTable.missionDesc.
/// </summary>
public enum AchievementType
{
    ACHIEVE_MAXTRACK = 1,
    ACHIEVE_PLAYCOUNT = 2,
    ACHIEVE_COMPLETE_NUMS = 3,
    ACHIEVE_DAY_NUMS = 4,
    ACHIEVE_REVIVE = 5,
    ACHIEVE_SKIN = 6,
    ACHIEVE_SPEED = 7,
    ACHIEVE_RACE = 8,
    ACHIEVE_DAILY = 9,
}

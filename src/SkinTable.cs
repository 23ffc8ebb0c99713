/*
 * Describes one unlock condition: type selects a description and a GameInfo stat, and value is the
 * target. Progress comes from GameInfo, while unlock acknowledgements are PlayerPrefs flags named
 * by formatting a string with key.
 */
using UnityEngine;

public class SkinTable
{
    public int key = 0;
    public int type = 0;
    public int value = 0;
    public string unlockname = string.Empty;

    public SkinTable(int _key, int _type, int _value)
    {
        key = _key;
        type = _type;
        value = _value;
    }

    public string GetDesc()
    {
        // A type at or past the array's length yields an empty string; type 3 with value 5 gives
        // "Clear 5 classic challenges".
        if (missionDesc.Length > type)
        {
            return string.Format(missionDesc[type], value);
        }
        return string.Empty;
    }

    /// <summary>
    /// Index 0 is empty, so type-0 entries have no description.
    /// </summary>
    public static string[] missionDesc = new string[] {
        string.Empty,
        "Reach {0} point",
        "Play {0} games",
        "Clear {0} classic challenges",
        "Play {0} days",
        "Use {0} revive chances",
        "Unlock {0} skins",
        "Clear {0} speed challenges",
        "Clear race track {0}",
        "Hidden skin"
    };

    public int GetAchieveCount()
    {
        return MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(type);
    }

    public string GetAchieveString()
    {
        int achieve = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(type);
        return string.Format("{0}/{1}", achieve, value);
    }

    public float GetAchieveRate()
    {
        int achieve = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(type);
        // With achieve 3 and value 5 the rate is 0.6; achieve 7 gives 1.4, capped to 1 below.
        float rate = (float)achieve / (float)value;
        if (rate > 1f)
            rate = 1f;
        return rate;
    }

    public bool IsUnlocked()
    {
        // Type-0 entries with a positive value can also be unlocked by a stored flag; otherwise
        // only the stat comparison decides.
        if (type == 0 && value > 0 && unlockname.Length > 0)
        {
            if (PlayerPrefs.GetInt(string.Format(unlockname, key), 0) == 1)
                return true;
        }

        int achieve = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(type);
        if (achieve >= value)
            return true;

        return false;
    }

    public bool IsNewUnlocked(string name)
    {
        bool isUnlocked = IsUnlocked();
        if (!isUnlocked) return false;
        // Entries with value 0 are never reported as new.
        if (value == 0)
            return false;

        // New means unlocked but with no flag of 1 stored under name formatted with key.
        return PlayerPrefs.GetInt(string.Format(name, key), 0) == 1 ? false : true;
    }

    public void ConfirmUnlock(string name)
    {
        PlayerPrefs.SetInt(string.Format(name, key), 1);
    }

    public void ConfirmUnlock()
    {
        PlayerPrefs.SetInt(string.Format(unlockname, key), 1);
    }
}

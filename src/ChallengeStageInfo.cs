using UnityEngine;

/// <summary>
/// One stage of a challenge mode: key is the stage id, value the target and time the limit in
/// seconds (0 for none). The clear is saved under "{MODE}_CLEAR_{key}".
/// </summary>
public class ChallengeStageInfo : ChallengeInfo
{
    public GameMode mode;
    public int key = 0;
    public int value = 0;
    public int time = 0;

    public ChallengeStageInfo(GameMode _mode, int _key, int _value, int _time)
    {
        mode = _mode;
        key = _key;
        value = _value;
        time = _time;
    }

    public override string GetDesc()
    {
        if (time > 0)
            return string.Format("Get {0} points in {1} seconds", value, time);
        return string.Format("Get {0} points", value);
    }

    public override bool IsCleared()
    {
        return PlayerPrefs.GetInt(string.Format("{0}_CLEAR_{1}", mode, key), 0) == 1;
    }

    public void SetCleared()
    {
        PlayerPrefs.SetInt(string.Format("{0}_CLEAR_{1}", mode, key), 1);
    }
}

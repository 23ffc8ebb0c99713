/// <summary>
/// Two-track stages have no time limit: the HUD shows no timer in this mode.
/// </summary>
public class TwoTrackInfo : ChallengeStageInfo
{
    public TwoTrackInfo(int _key, int _value) : base(GameMode.TWOTRACK, _key, _value, 0)
    {
    }

    public override string GetTitle()
    {
        return string.Format("TWO TRACK {0}", key);
    }

    public override string GetDesc()
    {
        return string.Format("Get {0} points on the narrow road", value);
    }
}

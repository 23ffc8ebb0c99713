/// <summary>
/// Classic challenge stage: saved under the CLASSIC mode, titled with its stage id.
/// </summary>
public class ClassicInfo : ChallengeStageInfo
{
    public ClassicInfo(int _key, int _value, int _time) : base(GameMode.CLASSIC, _key, _value, _time)
    {
    }

    public override string GetTitle()
    {
        return string.Format("CLASSIC {0}", key);
    }
}

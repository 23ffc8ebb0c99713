/// <summary>
/// A speed stage starts the ball at speed (Player.SetSpeed) and SpeedManager raises it from there.
/// </summary>
public class SpeedInfo : ChallengeStageInfo
{
    public int speed = 0;

    public SpeedInfo(int _key, int _value, int _time, int _speed) : base(GameMode.SPEED, _key, _value, _time)
    {
        speed = _speed;
    }

    public override string GetTitle()
    {
        return string.Format("SPEED {0}", key);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Classic rules, but the ball starts at the stage's speed and speeds up every SPEEDUP_INTERVAL
/// seconds until MAX_SPEED.
/// </summary>
public class SpeedManager : ChallengeModeManager<SpeedManager, SpeedInfo>
{
    private static Dictionary<int, SpeedInfo> table;

    public const float SPEEDUP_INTERVAL = 10f;
    public const int SPEEDUP_AMOUNT = 10;
    // Player.Jump shortens its hop as speed grows and would reach zero near 137.
    public const int MAX_SPEED = 130;

    private int curSpeed;
    private float speedUpTime;

    /// <summary>
    /// Stage id, target points, time limit in seconds (0 for none), start speed. Skin 18 unlocks at
    /// 15 clears.
    /// </summary>
    static SpeedManager()
    {
        Dictionary<int, SpeedInfo> temp = new Dictionary<int, SpeedInfo>();
        temp.Add(1,  new SpeedInfo( 1,  20,  0,  80));
        temp.Add(2,  new SpeedInfo( 2,  30,  0,  80));
        temp.Add(3,  new SpeedInfo( 3,  30, 30,  85));
        temp.Add(4,  new SpeedInfo( 4,  50,  0,  85));
        temp.Add(5,  new SpeedInfo( 5,  40, 40,  90));
        temp.Add(6,  new SpeedInfo( 6,  70,  0,  90));
        temp.Add(7,  new SpeedInfo( 7,  50, 40,  95));
        temp.Add(8,  new SpeedInfo( 8,  90,  0,  95));
        temp.Add(9,  new SpeedInfo( 9,  60, 45, 100));
        temp.Add(10, new SpeedInfo(10, 110,  0, 100));
        temp.Add(11, new SpeedInfo(11,  70, 45, 100));
        temp.Add(12, new SpeedInfo(12, 130,  0, 105));
        temp.Add(13, new SpeedInfo(13,  80, 50, 105));
        temp.Add(14, new SpeedInfo(14, 150,  0, 110));
        temp.Add(15, new SpeedInfo(15, 100, 60, 110));
        table = temp;
    }

    protected override GameMode Mode { get { return GameMode.SPEED; } }
    protected override Dictionary<int, SpeedInfo> Table { get { return table; } }
    protected override string ClearStat { get { return GameInfo.STAT_CLEARSPEED; } }

    public override void StartMission(int id)
    {
        base.StartMission(id);
        curSpeed = curInfo.speed;
    }

    /// <summary>
    /// Runs at the start and again after a revive, which keeps the speed reached so far.
    /// </summary>
    public override void SetSpeed()
    {
        Player.Instance.SetSpeed(curSpeed);
    }

    public override void CheckSuccess()
    {
        base.CheckSuccess();

        if (bComplete || !Player.Instance.IsLive || curSpeed >= MAX_SPEED)
            return;

        speedUpTime += Time.deltaTime;
        if (speedUpTime >= SPEEDUP_INTERVAL)
        {
            speedUpTime = 0f;
            curSpeed += SPEEDUP_AMOUNT;
            // As in GameLogic.SetSpeed: a dash still running must not take its boost off the new speed.
            Player.Instance.ClearSpeedUpSeq();
            Player.Instance.SetSpeed(curSpeed);
            // Shows "Speed Up!" on stage 1.
            Player.Instance.ShowSpeedUpFx();
        }
    }

    protected override void ShowTime()
    {
        var ingame = MonoSingleton<UI>.Instance.ingame;
        ingame.speedSec.text = string.Format("{0}", Mathf.CeilToInt(remainTime));
        ingame.speedTimer.fillAmount = remainTime / curInfo.time;
    }
}

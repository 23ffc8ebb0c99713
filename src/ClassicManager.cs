/*
 * Supplies the fixed classic stage table to the shared challenge flow, which reads it through
 * Table and GetInfo. Clears also raise GameInfo's classic clear stat, and a timed stage shows its
 * countdown as whole seconds and a draining bar.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClassicManager : ChallengeModeManager<ClassicManager, ClassicInfo>
{
    /// <summary>
    /// Shared by all instances; keys run 1 to 15 without gaps, which GetLastOpenStage relies on
    /// when it looks up id - 1.
    /// </summary>
    private static Dictionary<int, ClassicInfo> table;

    /// <summary>
    /// Stage id, target points, time limit in seconds (0 for none). Road 6 unlocks at 15 clears.
    /// </summary>
    static ClassicManager()
    {
        Dictionary<int, ClassicInfo> temp = new Dictionary<int, ClassicInfo>();
        temp.Add(1,  new ClassicInfo( 1,  30,  0));
        temp.Add(2,  new ClassicInfo( 2,  50,  0));
        temp.Add(3,  new ClassicInfo( 3,  40, 30));
        temp.Add(4,  new ClassicInfo( 4,  80,  0));
        temp.Add(5,  new ClassicInfo( 5,  60, 40));
        temp.Add(6,  new ClassicInfo( 6, 100,  0));
        temp.Add(7,  new ClassicInfo( 7,  80, 45));
        temp.Add(8,  new ClassicInfo( 8, 150,  0));
        temp.Add(9,  new ClassicInfo( 9, 100, 50));
        temp.Add(10, new ClassicInfo(10, 200,  0));
        temp.Add(11, new ClassicInfo(11, 120, 50));
        temp.Add(12, new ClassicInfo(12, 250,  0));
        temp.Add(13, new ClassicInfo(13, 150, 60));
        temp.Add(14, new ClassicInfo(14, 300,  0));
        temp.Add(15, new ClassicInfo(15, 200, 60));
        table = temp;
    }

    protected override GameMode Mode { get { return GameMode.CLASSIC; } }
    protected override Dictionary<int, ClassicInfo> Table { get { return table; } }
    protected override string ClearStat { get { return GameInfo.STAT_CLEARCLASSIC; } }

    protected override void ShowTime()
    {
        var ingame = MonoSingleton<UI>.Instance.ingame;
        // Rounded up, so 0.2 seconds left still reads 1.
        ingame.challengeSec.text = string.Format("{0}", Mathf.CeilToInt(remainTime));
        // Called only for timed stages, so time is nonzero; stage 3 with 15 seconds left gives 15
        // / 30 = 0.5.
        ingame.challengeTimer.fillAmount = remainTime / curInfo.time;
    }
}

/*
 * Gives the shared challenge base three stages, keyed by stage id, along with this mode's
 * GameMode.
 */
using System.Collections.Generic;

/// <summary>
/// Classic rules on the narrow road (GameLogic.GetRoadWidth gives 1.1 in this mode).
/// </summary>
public class TwoTrackManager : ChallengeModeManager<TwoTrackManager, TwoTrackInfo>
{
    private static Dictionary<int, TwoTrackInfo> table;

    static TwoTrackManager()
    {
        Dictionary<int, TwoTrackInfo> temp = new Dictionary<int, TwoTrackInfo>();
        // The stage id, then the points to reach: 30, 50 and 80.
        temp.Add(1, new TwoTrackInfo(1, 30));
        temp.Add(2, new TwoTrackInfo(2, 50));
        temp.Add(3, new TwoTrackInfo(3, 80));
        table = temp;
    }

    protected override GameMode Mode { get { return GameMode.TWOTRACK; } }
    protected override Dictionary<int, TwoTrackInfo> Table { get { return table; } }
}

/// <summary>
/// One race track: the rank to reach (value) over a number of laps, one race road a lap.
/// </summary>
public class RaceInfo : ChallengeInfo
{
    public int key;
    public int value;
    public int time;
    public int laps;

    public RaceInfo(int key, int value, int laps)
    {
        this.key = key;
        this.value = value;
        this.time = 0;
        this.laps = laps;
    }

    public string GetThString(int rank)
    {
        switch (rank)
        {
            case 1: return "1st";
            case 2: return "2nd";
            case 3: return "3rd";
        }

        return string.Format("{0}th", rank);
    }

    public string GetTargetRankString()
    {
        return string.Format("Goal {0}", GetThString(value));
    }

    public override string GetDesc()
    {
        if (value == 1)
            return "Win the race";

        return string.Format("Finish in the top {0}", value);
    }
}

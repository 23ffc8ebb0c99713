using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
    /// <summary>A launch whose saved game stands at that track (tutorial seen), on the race's ready screen.</summary>
    static Play AtTrack(int track, string rewardedAvailable = null, string rewardedWatched = null)
    {
        var play = new Play(rewardedAvailable: rewardedAvailable, rewardedWatched: rewardedWatched, prefs: Play.SavedPrefs($"RaceLevel {track}\nSHOW_TUTORIAL 1\n"));
        play.Do("wait 1", "press ready UIReady.OnRace", "wait 0.5");
        return play;
    }

    // The race road's dash lies in the left lane: the finger drags the ball to the left edge and holds it there.
    static readonly string[] StartOnTheDashLane = { "press GameLogic GameLogic.OnStart", "down 0.5", "wait 0.1", "move 0.3" };

    static int[] AIRanks() { return MonoSingleton<RaceManager>.Instance.aiList.Select(ai => ai.Rank).ToArray(); }

    [Fact]
    public void J11_RaceToTheGoalRankSavesTheNextTrack()
    {
        var play = new Play();
        string ready = play.Do("wait 1", "press ready UIReady.OnRace", "wait 0.5", "screen");
        Assert.Contains("raceTrack = Track 1", ready);
        Assert.Contains("raceDesc = Finish in the top 3", ready);

        // The first play's tutorial: the tap starts the race.
        string race = play.Do("press GameLogic GameLogic.OnStart", "wait 0.3", "down 0.5", "wait 0.1", "up", "wait 2", "screen");
        Assert.Contains("raceTh = 2nd", race);
        Assert.Contains("raceTargetRank = Goal 3rd", race);
        Assert.Equal(3, MonoSingleton<RaceManager>.Instance.aiList.Count);

        string end = play.Do("wait 8", "screen");
        Assert.Contains("[analytics] RACE_001_COMPLETE", end);
        Assert.Contains("TRACK CLEARED", end);
        Assert.DoesNotContain("Skip track", end);

        // Continue goes straight to the next track's ready screen.
        Assert.Contains("raceTrack = Track 2", play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen"));
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void RanksFollowProgressAndDeathShowsTheRank()
    {
        var play = AtTrack(1);
        play.Do(StartOnTheDashLane);

        // The fastest rival leads until the ball takes the dash.
        Assert.Contains("raceTh = 2nd", play.Do("wait 0.9", "screen"));
        Assert.Equal(new[] { 4, 3, 1 }, AIRanks());
        string dashed = play.Do("wait 2.5", "screen");
        Assert.Contains("[sound] soundDash", dashed);
        Assert.Contains("raceTh = 1st", dashed);
        Assert.Equal(new[] { 4, 3, 2 }, AIRanks());

        // Back toward the middle, into the red ball of the left lane while green.
        string fail = play.Do("wait 2.9", "move 0.328", "wait 3", "screen");
        Assert.Contains("[analytics] RACE_001_FAIL", fail);
        Assert.Contains("open: challengeFail", fail);
        Assert.Contains("textRaceRankTh = 1st", fail);
        Assert.Contains("textRaceSubject = Finish in the top 3!", fail);
        Assert.DoesNotContain("Revive", fail);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void ShortOfTheGoalOffersRetryOrSkipByVideo()
    {
        // Track 16 is to be won; without the dash the fastest rival finishes first.
        var play = AtTrack(16);
        string shortOf = play.Do("press GameLogic GameLogic.OnStart", "wait 15", "screen");
        Assert.Contains("[analytics] RACE_016_FAIL", shortOf);
        Assert.Contains("raceTh = 2nd", shortOf);
        Assert.Contains("Goal not reached", shortOf);
        Assert.Contains("challengeComplete/raceTrack = Track 16", shortOf);
        Assert.Contains("Skip track", shortOf);

        string retry = play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen");
        Assert.Contains("[ads] interstitial", retry);
        Assert.Contains("raceTrack = Track 16", retry);

        play.Do("press GameLogic GameLogic.OnStart", "wait 15");
        string skip = play.Do("press RaceManager RaceManager.OnSkipTrack", "wait 2", "screen");
        Assert.Contains("[analytics] RACE_SKIP_016", skip);
        Assert.DoesNotContain("interstitial", skip);
        Assert.Contains("raceTrack = Track 17", skip);

        // No video ready: no skip. A video closed early: no skip either.
        play = AtTrack(16, rewardedAvailable: "0");
        shortOf = play.Do("press GameLogic GameLogic.OnStart", "wait 15", "screen");
        Assert.Contains("Goal not reached", shortOf);
        Assert.DoesNotContain("Skip track", shortOf);

        play = AtTrack(16, rewardedWatched: "0");
        play.Do("press GameLogic GameLogic.OnStart", "wait 15");
        skip = play.Do("press RaceManager RaceManager.OnSkipTrack", "wait 2", "screen");
        Assert.DoesNotContain("RACE_SKIP", skip);
        Assert.Contains("Goal not reached", skip);
        Assert.Equal(16, MonoSingleton<GameInfo>.Instance.RaceLevel);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void AfterTheLastTrackTheReadyScreenShowsMax()
    {
        // The last track is won only by taking the dash of each of its five laps.
        var play = AtTrack(30);
        play.Do(StartOnTheDashLane);
        string end = play.Do("wait 25", "screen");
        Assert.Contains("[analytics] RACE_030_COMPLETE", end);
        Assert.Contains("raceTh = 1st", end);

        string ready = play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen");
        Assert.Contains("open: ready", ready);
        Assert.Contains("textRaceLevel = Max", ready);
        Assert.Equal(0, EngineHost.Errors);
    }
}

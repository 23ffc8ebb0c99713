/*
 * xUnit tests for the endless mode, driven through a Play object. Runs start with StartRun or from
 * the ready screen and are steered by drag commands. The tests then check the returned screen and
 * log text, along with Player, GameInfo and PlayerPrefs state. SteerLeft drags to the left edge at
 * a chosen moment, and most tests use it to end a run and reach the end screen. Each test builds a
 * fresh Play, and the test on saved bests passes the same prefs value to two of them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndlessTests
{
    /// <summary>After `after` seconds, a drag to the left edge: the red ball in the left lane of the green stretch kills the ball.</summary>
    static string SteerLeft(Play play, string after)
    {
        // The finger goes down at the middle and drags to the screen's left side. The ball stops
        // at the road edge, -1.8 in J2, and the finger is lifted at once.
        return play.Do("wait " + after, "down 0.5", "wait 0.05", "move 0", "wait 0.05", "up");
    }

    [Fact]
    public void J2_EndlessRunScoresChangesColourAndGoesOnToFasterRoads()
    {
        var play = new Play();
        // Ending the ready state opens the tutorial, and the first touch after it starts the run.
        Assert.Contains("open: tutorial", play.Do("wait 1", "press GameController GameStateReady.End", "wait 0.2", "screen"));
        play.Do("down 0.5", "wait 0.1", "up");
        Player p = Player.Instance;

        // Past the four red balls (1+2+3+4), then the dash, the green platform and the red ball beside the green ones.
        string s = play.Do("wait 1.5", "screen");
        Assert.Contains("open: ingame", s);
        Assert.Contains("textPoint = 10", s);
        // The last red ball's gain shows as +4.
        Assert.Contains("FxGainStar(Clone)/textPoint = +4", s);
        Assert.Matches(@"fxGood\(Clone\)/text = [A-Z]+", s);
        play.Do("wait 0.2");
        // Mid-dash the speed is 90, 10 over road 1's 80, and it drops back to 80 once the dash
        // ends.
        Assert.Equal(90f, p.spline.followSpeed);

        s = play.Do("wait 0.2", "screen");
        // Passing the green platform tints the camera and turns the ball green.
        Assert.Contains("camera: #0D800D", s);
        Assert.Contains("player: colour Green", s);
        s = play.Do("wait 0.7", "screen");
        Assert.Contains("fxAwesome(Clone)/text = AWESOME", s);
        Assert.Contains("fxMiss(Clone)/text = MISS", s);
        play.Do("wait 0.2");
        Assert.Equal(80f, p.spline.followSpeed);

        // Landed on the next road, where the drag runs the ball into the red ball of the green stretch.
        s = play.Do("wait 2.7", "screen");
        Assert.Contains("fxGreat(Clone)/text = ROAD 2", s);
        Assert.Contains("minimap/textRoad = ROAD 2", s);
        Assert.Equal(90f, p.spline.followSpeed);
        // The minimap's follower trails the ball's spline percent by at most 0.02.
        Assert.InRange(MonoSingleton<UI>.Instance.ingame.minimap.follower.result.percent, p.spline.clampedPercent - 0.02, p.spline.clampedPercent);

        SteerLeft(play, "0");
        Assert.Equal(-1.8f, p.ball.transform.localPosition.x, 3);
        // Right after the drag the ball is still alive; it dies within 2.5 s when it reaches the
        // red ball.
        Assert.True(p.IsLive);
        play.Do("wait 2.5");
        Assert.False(p.IsLive);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void J3_EndScreenSavesStarsAndBestThenTryAgainAndMain()
    {
        var play = new Play();
        play.StartRun();
        // Dragging at 4.9 s lets the run reach road 2 before the crash, and six more seconds bring
        // the end screen.
        string s = SteerLeft(play, "4.9") + play.Do("wait 6", "screen");
        int score = (int)GameInfo.Instance.Score;
        // The range matches the POINT_00020_00040 event expected below. The same score goes to the
        // leaderboard and to the end screen.
        Assert.InRange(score, 20, 40);
        Assert.Contains("[analytics] ROAD_0002", s);
        Assert.Contains("[analytics] POINT_00020_00040", s);
        Assert.Contains("[leaderboard] score " + score, s);
        Assert.Contains("open: end", s);
        Assert.Contains("end/score = " + score, s);
        Assert.Contains("end/track = ROAD 2", s);
        Assert.Contains("newBest/label = NEW BEST", s);
        Assert.Contains("newBestTrack/label = NEW BEST ROAD", s);
        Assert.Contains("end/textStar = 522", s);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Image>().Count(i => i.name == "star(Clone)"));

        s = play.Do("press GameController GameStateEnd.OnTryAgain", "wait 0.5", "screen");
        // Trying again shows an interstitial and restarts from road 1.
        Assert.Contains("[ads] interstitial", s);
        Assert.Contains("open: ingame", s);
        Assert.Contains("road 1", s);

        // The second run crashes on road 1 at once, and going to main shows another interstitial.
        // The ready screen keeps the first run's score and road 2 as the bests.
        s = SteerLeft(play, "0") + play.Do("wait 7", "press GameController GameStateEnd.OnGoMain", "wait 1", "screen");
        Assert.Contains("[ads] interstitial", s);
        Assert.Contains("open: ready", s);
        Assert.Contains("textScore = " + score, s);
        Assert.Contains("textTrack = 2", s);
        Assert.Contains("textStar = 523", s);
        Assert.Equal(523, GameInfo.Instance.Star);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void VideoReviveEndsWithItsCountdown_PressReachesOnlyButtonsOnScreen()
    {
        var play = new Play();
        play.StartRun();
        string s = SteerLeft(play, "0") + play.Do("wait 12", "screen");
        // Twelve seconds after the crash the video revive button is disabled.
        Assert.Contains("disabled: UI/end/panelRevive/btnRevive\n", s);
        // Each press is refused: a disabled button, a trailing extra word, a handler on a screen
        // that is not open, and a name that is not there.
        foreach (string call in new[] { "GameController GameStateEnd.OnRevive", "GameController GameStateEnd.OnTryAgain now", "ready UIReady.OnRace", "GameController Nothing.Here" })
            Assert.Contains("not a button on screen", play.Do("press " + call));
        // Lines missing a part or holding a bad number are refused with "can't read:" followed by
        // the line.
        foreach (string line in new[] { "press ready", "wait x", "down" })
            Assert.StartsWith("can't read: " + line, play.Do(line));
        // None of them changed the screen or brought the ball back.
        Assert.Contains("open: end\n", play.Screen());
        Assert.False(Player.Instance.IsLive);
    }

    [Fact]
    public void J4_ReviveByVideoAfterNoLifeAndUnpaidStore()
    {
        var play = new Play();
        play.StartRun();
        string s = SteerLeft(play, "0") + play.Do("wait 7", "screen");
        Assert.Contains("btnRevive/label = Revive (video)", s);
        Assert.Contains("buyReviveLife/label = Buy lives", s);
        // With no lives, the life revive shows a notice instead.
        Assert.Contains("noticePopup/text = Not Enough Life", play.Do("press GameController GameStateEnd.OnReviveByLife", "screen"));
        s = play.Do("press noticePopup MsgBox.OnYes", "press GameController GameStateEnd.OnBuyReviveLife", "screen");
        // The store reports the purchase as unpaid, and the notice shows the reason.
        Assert.Contains("[store] purchase " + IAPPurchase.productId2 + ": unpaid", s);
        Assert.Contains("noticePopup/text = PurchasingUnavailable", s);

        s = play.Do("press noticePopup MsgBox.OnYes", "press GameController GameStateEnd.OnRevive", "wait 0.15", "screen");
        Player p = Player.Instance;
        Assert.Contains("[ads] rewarded video watched", s);
        Assert.Contains("[analytics] REVIVE_ROAD0001", s);
        Assert.Contains("open: ingame\n", s);
        Assert.Contains("textReviveTimer = 3", s);
        // The video revive brings the ball back invincible, with a 3 s timer.
        Assert.True(p.IsLive && p.IsInvincible);
        var renderer = p.ballskin.GetComponent<MeshRenderer>();
        var blinks = new bool[12];
        for (int i = 0; i < blinks.Length; i++)
            blinks[i] = play.Do("wait 0.05") != null && renderer.enabled;
        Assert.Contains(true, blinks);
        Assert.Contains(false, blinks);
        Assert.Contains("textReviveTimer = 2", play.Do("wait 0.5", "screen"));
        // A further 2.2 s end the timer and the invincibility while the ball lives on.
        s = play.Do("wait 2.2", "screen");
        Assert.DoesNotContain("textReviveTimer", s);
        Assert.False(p.IsInvincible);
        Assert.True(p.IsLive);
        // The video revive is counted in the saved stats.
        Assert.Equal(1, PlayerPrefs.GetInt(GameInfo.STAT_USEREVIVE));
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void J5_PauseStopsTimeGreysAndResumesThenMain()
    {
        var play = new Play();
        play.StartRun();
        Player p = Player.Instance;
        play.Do("wait 1");
        float z = p.transform.position.z;
        // The resume command leaves the game on its pause panel with time stopped and the screen
        // grey, so the ball has not moved.
        string s = play.Do("pause", "wait 1", "resume", "wait 0.5", "screen");
        Assert.Contains("open: ingame, pause", s);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, Camera.main.GetComponent<GrayScale>().ScaleAmount);
        Assert.Equal(z, p.transform.position.z);

        // Trying again from pause closes the panel and ends the grey; half a second later the ball
        // is over 30 units ahead of where it stopped.
        s = play.Do("press GameController GameStateInGame.OnTryAgain", "wait 0.5", "screen");
        Assert.Contains("open: ingame\n", s);
        Assert.Equal(0f, Camera.main.GetComponent<GrayScale>().ScaleAmount);
        Assert.True(p.transform.position.z > z + 30);

        // Going to main from pause sets the time scale back to 1.
        s = play.Do("pause", "press GameController GameStateInGame.OnGoMain", "wait 1", "screen");
        Assert.Contains("open: ready", s);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void PointEventsGoByRangesSharingBoundariesThenByHundreds()
    {
        var play = new Play();
        // An empty Do returns the output gathered since the last call, so the second one returns
        // the eight events logged between the two calls.
        play.Do();
        foreach (int point in new[] { 0, 19, 20, 40, 55, 299, 300, 1234 })
            GameInfo.LogEventGetPoint(point);
        string s = play.Do();
        // Up to 300 the ranges share their ends, and a value on an end goes to the lower range: 20
        // gives 00000_00020 and 40 gives 00020_00040, while 299 falls in 00250_00300. From 300 on
        // the ranges are whole hundreds, so 1234 gives 01200_01300. Substring(18) cuts off
        // "[analytics] POINT_", which is 18 characters.
        Assert.Equal(new[] { "00000_00020", "00000_00020", "00020_00040", "00020_00040", "00040_00060", "00250_00300", "00300_00400", "01200_01300" },
            s.Split('\n').Where(l => l.StartsWith("[analytics] POINT_")).Select(l => l.Substring(18)));
    }

    [Fact]
    public void PlayDaysCountEachDayOnceAfterAGame()
    {
        var play = new Play();
        play.Do("wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt(GameInfo.STAT_PLAYDAYS));
        play.Game();
        play.Game();
        // Two games on the same day count as one play day.
        Assert.Equal(1, PlayerPrefs.GetInt(GameInfo.STAT_PLAYDAYS));
        // An old timestamp makes the next game a new day. That moves the count to 2 and stores
        // today's date as month/day/year.
        PlayerPrefs.SetString(GameInfo.STAT_PLAYDAYSTIMESTAMP, "01/01/2000");
        play.Game();
        Assert.Equal(2, PlayerPrefs.GetInt(GameInfo.STAT_PLAYDAYS));
        Assert.Equal(DateTime.Now.ToString("MM/dd/yyyy"), PlayerPrefs.GetString(GameInfo.STAT_PLAYDAYSTIMESTAMP));
    }

    [Fact]
    public void BestScoreAndRoadStaySavedOverAWorseRun()
    {
        string prefs = Play.SavedPrefs("");
        var play = new Play(prefs: prefs);
        play.StartRun();
        // Dragging at 5.2 s lets the first run reach road 2 before it ends, and its score is the
        // best kept below.
        SteerLeft(play, "5.2");
        play.Do("wait 6");
        int best = (int)GameInfo.Instance.Score;

        play = new Play(prefs: prefs);
        string s = play.Do("wait 1", "screen");
        Assert.Contains("textScore = " + best, s);
        Assert.Contains("textTrack = 2", s);
        // The second run ends on road 1 with a lower score. The end screen shows the saved best
        // and no new-best label, and the saved values stay.
        play.StartRun();
        s = SteerLeft(play, "0") + play.Do("wait 7", "screen");
        Assert.Contains("end/bestScore = BEST : " + best, s);
        Assert.Contains("end/track = ROAD 1", s);
        Assert.DoesNotContain("NEW BEST", s);
        Assert.Equal(best, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(2, PlayerPrefs.GetInt("BestTrack"));
    }

    [Fact]
    public void SpeedScalesTheRollAndShortensTheJump()
    {
        var play = new Play();
        play.Do("wait 1");
        Player p = Player.Instance;
        // At 140 the roll speed is 4.
        p.SetSpeed(140);
        Assert.Equal(140f, p.spline.followSpeed);
        Assert.Equal(4f, p.rollSpeed);

        // The jump takes 0.5 s at the first speed, 0.2 s at the last, in proportion between.
        foreach (var (speed, before) in new[] { (70f, "0.45"), (90f, "0.3"), (110f, "0.15") })
        {
            p.spline.followSpeed = speed;
            p.Jump();
            // The speed drops to 0 right after the jump starts, yet the duration still follows the
            // speed at the time of Jump.
            p.spline.followSpeed = 0f;
            play.Do("wait " + before);
            Assert.True(p.IsJumping);
            play.Do("wait 0.1");
            Assert.False(p.IsJumping);
        }
    }

    [Fact]
    public void DragStopsAtTheRoadEdgeOnBothSides()
    {
        var play = new Play();
        play.StartRun();
        Transform ball = Player.Instance.ball.transform;
        // A drag of 0.01 to the left moves the ball to -0.448, about a quarter of the way to the
        // edge.
        play.Do("down 0.5", "wait 0.05", "move 0.49", "wait 0.05");
        Assert.Equal(-0.448f, ball.localPosition.x, 3);
        // A full drag either way stops at ±1.8, the value GetRoadWidth returns.
        play.Do("move 0", "wait 0.05");
        Assert.Equal(-1.8f, ball.localPosition.x, 4);
        play.Do("move 1", "wait 0.05", "up");
        Assert.Equal(1.8f, ball.localPosition.x, 4);
        Assert.Equal(MonoSingleton<GameLogic>.Instance.GetRoadWidth(), ball.localPosition.x, 4);
    }

    [Fact]
    public void EachRoadIsFasterAndADashBoostsItForASecond()
    {
        var play = new Play();
        play.StartRun();
        Player p = Player.Instance;
        // 160 steps of 0.1 s, 16 s in all, each recording the road and speed. The tuple's first
        // item is there only to make the wait run.
        var seen = Enumerable.Range(0, 160).Select(i => (play.Do("wait 0.1"), p.Track, p.spline.followSpeed).ToTuple()).ToList();
        for (int road = 1; road <= 4; road++)
        {
            var speeds = seen.Where(t => t.Item2 == road).Select(t => t.Item3).ToList();
            // Road n runs at 70 + 10n, so road 1 is at 80 and road 4 at 110, and a dash adds 10.
            float speed = 70f + road * 10f;
            Assert.Equal(speed, speeds.Min());
            Assert.Equal(speed + 10f, speeds.Max());
            // Nine to eleven samples at the boosted speed, 0.1 s apart, make about one second.
            Assert.InRange(speeds.Count(v => v == speed + 10f), 9, 11);
        }
    }

    [Fact]
    public void TryAgainSkipsTheInterstitialWhenForceNoAds()
    {
        var play = new Play();
        play.StartRun();
        SteerLeft(play, "0");
        play.Do("wait 7");
        // The flag is set on the end screen, before trying again.
        GameInfo.Instance.ForceNoAds = true;
        string s = play.Do("press GameController GameStateEnd.OnTryAgain", "wait 0.5", "screen");
        Assert.DoesNotContain("[ads]", s);
        Assert.Contains("open: ingame", s);
    }

    [Fact]
    public void ReviveByAStoredLifeOnceAndNoReviveWithoutAVideo()
    {
        var play = new Play();
        play.StartRun();
        SteerLeft(play, "0");
        play.Do("wait 7");
        // The purchase completion is called directly, as if the store had confirmed it.
        UnityEngine.Object.FindObjectOfType<IAPPurchase>().OnPurchaseComplete(IAPPurchase.productId2);
        string s = play.Screen();
        Assert.Contains("noticePopup/text = Success to purchase!", s);
        // The purchase gives 10 lives and hides the buy button.
        Assert.Contains("reviveByLife/textCurrentReviveLife = 10", s);
        Assert.DoesNotContain("Buy lives", s);
        s = play.Do("press noticePopup MsgBox.OnYes", "press GameController GameStateEnd.OnReviveByLife", "wait 0.2", "screen");
        Assert.Contains("open: ingame\n", s);
        // One revive by life uses one of them.
        Assert.Equal(9, GameInfo.Instance.ReviveLife);
        s = SteerLeft(play, "3.5") + play.Do("wait 7", "screen");
        Assert.Contains("open: end", s);
        // After a crash following that revive, no revive panel shows and the life revive cannot be
        // pressed, which leaves 9 lives.
        Assert.DoesNotContain("panelRevive", s);
        Assert.Contains("not a button on screen", play.Do("press GameController GameStateEnd.OnReviveByLife"));
        Assert.Equal(9, GameInfo.Instance.ReviveLife);

        // With rewarded video reported unavailable, a first crash shows no revive panel either.
        play = new Play(rewardedAvailable: "0");
        play.StartRun();
        s = SteerLeft(play, "0") + play.Do("wait 7", "screen");
        Assert.Contains("open: end", s);
        Assert.DoesNotContain("panelRevive", s);

        // A skipped video goes back to the ready screen and counts no revive.
        play = new Play(rewardedWatched: "0");
        play.StartRun();
        SteerLeft(play, "0");
        s = play.Do("wait 7", "press GameController GameStateEnd.OnRevive", "wait 1", "screen");
        Assert.Contains("[ads] rewarded video skipped", s);
        Assert.Contains("open: ready", s);
        Assert.Equal(0, PlayerPrefs.GetInt(GameInfo.STAT_USEREVIVE));
    }

    [Fact]
    public void PauseOnlyWhilePlayingAndAlive()
    {
        var play = new Play();
        // Pausing on the ready screen does nothing.
        Assert.Contains("open: ready\n", play.Do("wait 1", "pause", "screen"));
        play.StartRun();
        SteerLeft(play, "0");
        play.Do("wait 2.6");
        Assert.False(Player.Instance.IsLive);
        // Once the ball is dead, pausing opens no pause panel and time runs on.
        Assert.Contains("open: ingame\n", play.Do("pause", "screen"));
        Assert.Equal(1f, Time.timeScale);
    }
}

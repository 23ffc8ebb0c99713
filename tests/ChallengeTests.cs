/*
 * xUnit tests that drive the challenge screens and stages through a Play object's command scripts,
 * then check the text its Do and Screen calls return and the state of a few singletons. Open pages
 * to a stage and confirms its popup, Start then taps ready and puts the finger down, and Ride
 * steers for a set time by choosing a screen fraction from the ball's place on its road. Each test
 * builds a fresh Play. The two tests on saving pass the same prefs value to two Plays, so the
 * second start sees what the first stored.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    /// <summary>
    /// Screen fractions 0.04 either side of the middle, so by Ride's note the ball sits at a normal
    /// road's right or left edge. They are strings because they go straight into move commands;
    /// Ride parses them back to compare with the pointer.
    /// </summary>
    const string Right = "0.54", Left = "0.46";

    /// <summary>From the ready screen, the mode's page (paged to from the first), its stage's popup, the mission's ready screen.</summary>
    static string Open(Play play, int page, string stage)
    {
        play.Do("wait 1", "press ready UIReady.OnChallenges", "wait 0.5");
        // Page 0 is the classic page. The tests reach the speed, word and two-track stages with 1,
        // 2 and 3 presses right, each given 0.6 s.
        for (int i = 0; i < page; i++)
            play.Do("press challenge UIChallenge.OnRight", "wait 0.6");
        // The returned text is the mission's ready screen, which J8, J9 and J10 check for their
        // mission message.
        return play.Do("press " + stage + " UIChallengeButton.OnSelect", "press challengeStartPopup MsgBox.OnYes", "wait 0.5", "screen");
    }

    /// <summary>The mission's ready tap, then the finger down (it also ends the first play's tutorial).</summary>
    static void Start(Play play)
    {
        // The finger goes down at the middle of the screen and stays down, so Ride's move commands
        // act as a drag from there.
        play.Do("press GameLogic GameLogic.OnStart", "wait 0.2", "down 0.5", "wait 0.05");
    }

    /// <summary>
    /// Plays on for some seconds, the finger at lane(z), z being the ball's place on its road (roads
    /// start 310 apart): a drag of 0.04 from the middle reaches the edge of a normal road.
    /// </summary>
    static string Ride(Play play, float seconds, Func<float, string> lane)
    {
        string output = "";
        // One pass per 0.1 s of play, so 10.3 seconds gives 103 passes and 29.5 gives 295.
        for (int i = 0; i < seconds * 10; i++)
        {
            // The ball's z modulo 310 is its place on the current road: at z 520 the lane function
            // sees 210, so Weave picks Left.
            string x = lane(Player.Instance.sphere.transform.position.z % 310f);
            // A move is sent only when the wanted fraction differs by more than 0.001 from the
            // pointer's x over Screen.width, so a steady lane adds just the waits. Each command's
            // output is kept so callers can search it for analytics lines.
            if (Math.Abs(float.Parse(x, CultureInfo.InvariantCulture) - Input.mousePosition.x / Screen.width) > 0.001f)
                output += play.Do("move " + x);
            output += play.Do("wait 0.1");
        }
        return output;
    }

    /// <summary>Clear of every ball: the right edge, the left one past the green balls, whose red one is on the left.</summary>
    static string Weave(float z) { return z < 200 ? Right : Left; }

    [Fact]
    public void J6_ChallengesScreenPagesStagesAndStartsAMission()
    {
        var play = new Play();
        string screen = play.Do("wait 1", "press ready UIReady.OnChallenges", "wait 0.5", "screen");
        Assert.Contains("open: ready, challenge", screen);
        Assert.Contains("CLASSIC/curCount = 0", screen);
        Assert.Contains("CLASSIC/maxCount = 15", screen);
        Assert.Contains("SPEED/maxCount = 15", screen);
        Assert.Contains("WORD/maxCount = 3", screen);
        Assert.Contains("CLASSIC/stage15/textNumber = 15", screen);
        Assert.Contains("disabled: UI/challenge/btnLeft", screen);
        Assert.DoesNotContain("btnRight", screen);

        screen = play.Do("press challenge UIChallenge.OnRight", "wait 0.6", "press challenge UIChallenge.OnRight", "wait 0.6",
            "press WORD/stage2 UIChallengeButton.OnSelect", "screen");
        Assert.Contains("challengeStartPopup/title = WORD 2", screen);
        Assert.Contains("wordPanel/wordSubTitle = BALL", screen);
        Assert.Contains("wordPanel/wordMsg = Take the letters in order", screen);
        // Two pages right, the list panel sits at -1280, which is 640 per page, the value of
        // Screen.width. The last argument compares to one decimal place.
        Assert.Equal(-1280f, MonoSingleton<UI>.Instance.challenge.panelLists.localPosition.x, 1);

        // The No answer closes the popup first. A third press right then lands on the last page,
        // where the right arrow is the disabled one.
        screen = play.Do("press challengeStartPopup MsgBox.OnNo", "press challenge UIChallenge.OnRight", "wait 0.6", "screen");
        Assert.Contains("disabled: UI/challenge/btnRight", screen);
        Assert.DoesNotContain("btnLeft", screen);

        // Three presses left return to the classic page.
        screen = play.Do("press challenge UIChallenge.OnLeft", "wait 0.6", "press challenge UIChallenge.OnLeft", "wait 0.6",
            "press challenge UIChallenge.OnLeft", "wait 0.6", "press CLASSIC/stage3 UIChallengeButton.OnSelect", "screen");
        Assert.Contains("disabled: UI/challenge/btnLeft", screen);
        Assert.Contains("challengeStartPopup/title = CLASSIC 3", screen);
        Assert.Contains("challengeStartPopup/msg = Get 40 points in 30 seconds", screen);
        Assert.DoesNotContain("wordSubTitle", screen);

        screen = play.Do("press challengeStartPopup MsgBox.OnYes", "wait 0.5", "screen");
        // The line must end after challengeReady, so no other panel is listed as open with it.
        Assert.Contains("open: challengeReady\n", screen);
        Assert.Contains("panelChallenge/msg = Get 40 points in 30 seconds", screen);

        Start(play);
        screen = play.Do("up", "wait 2", "screen");
        Assert.Contains("open: ingame\n", screen);
        Assert.Contains("challengeTargetPoint = /40", screen);
        // Start and the two-second wait give about 2.25 s of play, and the 30-second countdown
        // shows 28.
        Assert.Contains("challengeSec = 28", screen);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void J7_ClassicStageFailsOrClearsAndLeadsBackToTheChallenges()
    {
        var play = new Play();
        Open(play, 0, "CLASSIC/stage2");
        Start(play);
        // On the left edge the red ball among the green ones ends the run.
        string output = Ride(play, 5, z => Left);
        Assert.Contains("[analytics] CLASSIC_002_FAIL", output);
        string screen = play.Screen();
        Assert.Contains("open: challengeFail\n", screen);
        Assert.Contains("challengeFail/textFail = FAILED", screen);
        Assert.Contains("panelRevive/btnRevive/label = Revive (video)", screen);
        // A death shows no added seconds, unlike the time-out in
        // TimeRunningOutFailsAndAReviveAddsTime, whose fail screen offers "+10 SEC".
        Assert.DoesNotContain("SEC", screen);

        // Leaving: the challenges screen, with the failed stage's popup again.
        screen = play.Do("up", "press GameLogic GameLogic.OnGoMain", "wait 2", "screen");
        Assert.Contains("challengeStartPopup/title = CLASSIC 2", screen);
        Assert.Contains("CLASSIC/curCount = 0", screen);

        screen = play.Do("press challengeStartPopup MsgBox.OnNo", "press CLASSIC/stage1 UIChallengeButton.OnSelect",
            "press challengeStartPopup MsgBox.OnYes", "wait 0.5", "screen");
        Assert.Contains("panelChallenge/msg = Get 30 points", screen);
        Start(play);
        // No steering at all earns stage 1's 30 points within five seconds.
        output = play.Do("up", "wait 5");
        Assert.Contains("[analytics] CLASSIC_001_COMPLETE", output);
        screen = play.Screen();
        Assert.Contains("challengeComplete/text = COMPLETE!", screen);
        Assert.Contains("challengeTargetPoint = /30", screen);
        Assert.DoesNotContain("Skip track", screen);

        // Continuing after a clear goes to the challenges screen with no popup. The cleared
        // stage's button takes the cleared colour, while the next stage's button does not.
        screen = play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen");
        Assert.Contains("CLASSIC/curCount = 1", screen);
        Assert.Contains("textChallengeClearCount = 1", screen);
        Assert.DoesNotContain("challengeStartPopup/title", screen);
        Color cleared = new Color(1f, 0.8f, 0f);
        Assert.Equal(cleared, GameObject.Find("CLASSIC/stage1").GetComponent<UIChallengeButton>().imageBg.color);
        Assert.NotEqual(cleared, GameObject.Find("CLASSIC/stage2").GetComponent<UIChallengeButton>().imageBg.color);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void J8_SpeedStageSpeedsUpAndClears()
    {
        var play = new Play();
        Assert.Contains("panelChallenge/msg = Get 20 points", Open(play, 1, "SPEED/stage1"));
        Start(play);
        // The speed stage starts at 80; ten clear seconds later it is 90.
        Assert.Equal(80f, Player.Instance.spline.followSpeed);
        // Ten seconds clear of the balls: the ball speeds up.
        Ride(play, 10.3f, Weave);
        Assert.Contains("textPoint = Speed Up!", play.Screen());
        Assert.Equal(90f, Player.Instance.spline.followSpeed);

        // Back at the middle for eight more seconds, the ball reaches the stage's 20 points.
        string output = Ride(play, 8, z => "0.5");
        Assert.Contains("[analytics] SPEED_001_COMPLETE", output);
        Assert.Contains("challengeComplete/text = COMPLETE!", play.Screen());
        string screen = play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen");
        Assert.Contains("SPEED/curCount = 1", screen);
        Assert.Contains("textChallengeClearCount = 1", screen);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void J9_WordStageTakesTheLettersInOrder()
    {
        var play = new Play();
        // The open mission screen shows the word to spell.
        Assert.Contains("panelWord/wordMission = RED", Open(play, 2, "WORD/stage1"));
        Start(play);
        // On the left edge the red ball among the green ones fails the stage; leaving reopens its popup.
        Assert.Contains("[analytics] WORD_001_FAIL", Ride(play, 5, z => Left));
        Assert.Contains("panelRevive/btnRevive/label = Revive (video)", play.Screen());
        string screen = play.Do("up", "press GameLogic GameLogic.OnGoMain", "wait 2", "screen");
        Assert.Contains("challengeStartPopup/title = WORD 1", screen);

        play.Do("press challengeStartPopup MsgBox.OnYes", "wait 0.5");
        Start(play);
        // The first road's R is passed by on the right: its E and D are not taken.
        Ride(play, 3, z => z < 70 ? Right : "0.5");
        screen = play.Screen();
        Assert.Contains("ingame/wordText = RED", screen);
        // Splitting on a text gives one more piece than it has matches, so minus one counts them.
        // Two E's and two D's are still shown, so none was taken.
        Assert.Equal(2, screen.Split("WordObject/text = E").Length - 1);
        Assert.Equal(2, screen.Split("WordObject/text = D").Length - 1);

        // The second road's letters spell the word.
        string output = "";
        // Thirty steps of 0.2 s cover six seconds, and a screen dump after each one catches every
        // letter while textPoint shows it.
        for (int i = 0; i < 30; i++)
            output += play.Do("wait 0.2", "screen");
        Assert.Contains("textPoint = R", output);
        Assert.Contains("textPoint = D", output);
        Assert.Contains("[analytics] WORD_001_COMPLETE", output);
        Assert.Contains("challengeComplete/text = COMPLETE!", play.Screen());
        screen = play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen");
        Assert.Contains("WORD/curCount = 1", screen);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void J10_TwoTrackStageOnTheNarrowRoad()
    {
        var play = new Play();
        Assert.Contains("panelChallenge/msg = Get 30 points on the narrow road", Open(play, 3, "TWOTRACK/stage1"));
        Start(play);
        // Lanes 0.7 apart: the ball keeps 0.45 right of the middle, then 0.45 left of it past the green balls.
        string output = Ride(play, 10, z => z < 200 ? "0.51" : "0.49");
        Assert.Contains("[analytics] TWOTRACK_001_COMPLETE", output);
        Assert.Contains("challengeComplete/text = COMPLETE!", play.Screen());
        play.Do("move 0.9", "wait 0.1");
        // Dragged far right to 0.9, the ball stops at 1.1 on this road, against 1.8 on a normal
        // road in DragStopsAtTheRoadEdgeOnBothSides.
        Assert.Equal(1.1f, Player.Instance.ball.transform.localPosition.x, 3);
        string screen = play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen");
        Assert.Contains("TWOTRACK/curCount = 1", screen);
        // The two-track clear counts on its own page but leaves the total clear count at 0.
        Assert.Contains("textChallengeClearCount = 0", screen);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void ClearIsSavedOnceAStageAndCountedWhereItShows()
    {
        string prefs = Play.SavedPrefs("");
        // Both Play instances get the same prefs value, so the restart below reads what this one
        // saved.
        var play = new Play(prefs: prefs);
        play.Do("wait 1");
        Assert.Equal(1, MonoSingleton<RoadManager>.Instance.GetUnlockedCount());
        Open(play, 0, "CLASSIC/stage1");
        // The same stage is cleared twice. The second clear leaves its count, the total and the
        // unlocked roads as they were after the first.
        for (int run = 0; run < 2; run++)
        {
            // After a clear the challenges screen is back with no popup, so the stage is selected
            // again directly.
            if (run > 0)
                play.Do("press CLASSIC/stage1 UIChallengeButton.OnSelect", "press challengeStartPopup MsgBox.OnYes", "wait 0.5");
            Start(play);
            Assert.Contains("[analytics] CLASSIC_001_COMPLETE", play.Do("up", "wait 5"));
            string screen = play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen");
            Assert.Contains("CLASSIC/curCount = 1", screen);
            Assert.Contains("textChallengeClearCount = 1", screen);
            // The first classic clear unlocks road 2.
            Assert.Equal(2, MonoSingleton<RoadManager>.Instance.GetUnlockedCount());
        }

        // Saved: a new start of the program shows it, and a speed clear adds to it.
        play = new Play(prefs: prefs);
        // After the restart the total still counts the one classic clear.
        Assert.Contains("textChallengeClearCount = 1", play.Do("wait 1", "screen"));
        Open(play, 1, "SPEED/stage1");
        Start(play);
        Assert.Contains("[analytics] SPEED_001_COMPLETE", play.Do("up", "wait 5"));
        string last = play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen");
        Assert.Contains("SPEED/curCount = 1", last);
        Assert.Contains("textChallengeClearCount = 2", last);
        // A speed clear adds to the total but unlocks no further road.
        Assert.Equal(2, MonoSingleton<RoadManager>.Instance.GetUnlockedCount());
    }

    [Fact]
    public void NewStageShowsUntilItsPageIsSeen()
    {
        string prefs = Play.SavedPrefs("");
        var play = new Play(prefs: prefs);
        // On the first start the ready screen shows NEW STAGE.
        Assert.Contains("NEW STAGE", play.Do("wait 1", "screen"));
        // The classic page alone: the speed and word stages are still new.
        Assert.Contains("NEW STAGE", play.Do("press ready UIReady.OnChallenges", "wait 0.5", "press challenge UIChallenge.OnExit", "wait 0.5", "screen"));
        // Their pages too (two-track does not count).
        string screen = play.Do("press ready UIReady.OnChallenges", "wait 0.5", "press challenge UIChallenge.OnRight", "wait 0.6",
            "press challenge UIChallenge.OnRight", "wait 0.6", "press challenge UIChallenge.OnExit", "wait 0.5", "screen");
        Assert.DoesNotContain("NEW STAGE", screen);

        // A clear opens the next stage: new until its page shows again.
        play.Do("press ready UIReady.OnChallenges", "wait 0.5", "press WORD/stage1 UIChallengeButton.OnSelect", "press challengeStartPopup MsgBox.OnYes", "wait 0.5");
        Start(play);
        // With no steering, word stage 1 clears within four seconds.
        Assert.Contains("WORD_001_COMPLETE", play.Do("up", "wait 4"));
        // Continuing after the clear shows the notice on the challenges screen. Leaving that
        // screen removes the notice, and the restart below shows this was saved.
        Assert.Contains("challengeNotice/label = NEW STAGE", play.Do("press GameLogic GameLogic.OnTapToContinue", "wait 2", "screen"));
        Assert.DoesNotContain("NEW STAGE", play.Do("press challenge UIChallenge.OnExit", "wait 0.5", "screen"));
        play = new Play(prefs: prefs);
        Assert.DoesNotContain("NEW STAGE", play.Do("wait 1", "screen"));
    }

    [Fact]
    public void TimeRunningOutFailsAndAReviveAddsTime()
    {
        var play = new Play();
        Open(play, 0, "CLASSIC/stage3");
        Start(play);
        // 29.5 seconds of Weave pass without a fail.
        Assert.DoesNotContain("FAIL", Ride(play, 29.5f, Weave));
        // The newline keeps 1 from matching the start of 10 or more.
        Assert.Contains("challengeSec = 1\n", play.Screen());
        // Time out ends the run as a death does, the fail screen after it.
        Assert.Contains("[analytics] CLASSIC_003_FAIL", Ride(play, 2.5f, Weave));
        Assert.Contains("challengeFail/textPlusSec = +10 SEC", play.Screen());

        // The revive restarts the clock at 10 seconds; again the newline rules out longer numbers.
        Assert.Contains("challengeSec = 10\n", play.Do("press GameController GameStateEnd.OnRevive", "wait 0.1", "screen"));
        // The finger is lifted and put down again so Ride starts a fresh drag.
        play.Do("up", "down 0.5", "wait 0.05");
        // Nine of those ten seconds pass, and three more run the clock out again.
        Assert.DoesNotContain("FAIL", Ride(play, 9, Weave));
        Assert.Contains("[analytics] CLASSIC_003_FAIL", Ride(play, 3, Weave));
        // The second fail offers no video revive.
        Assert.DoesNotContain("Revive (video)", play.Screen());
        Assert.Equal(0, EngineHost.Errors);
    }
}

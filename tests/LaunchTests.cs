/*
 * Checks a fresh launch: one second after start, the screen dump shows the main scene's ready
 * screen with starting progress and the new-race entry, and the banner ad appears only later.
 */
using Xunit;

public class LaunchTests
{
    [Fact]
    public void J1_ReadyScreenShowsProgressAfterLoading()
    {
        var play = new Play();
        string screen = play.Do("wait 1", "screen");

        Assert.Contains("scene: Main", screen);
        Assert.Contains("open: ready", screen);
        Assert.Contains("textScore = 0", screen);
        Assert.Contains("textTrack = 0", screen);
        Assert.Contains("textStar = 520", screen);
        Assert.Contains("textChallengeClearCount = 0", screen);
        Assert.Contains("textChallengeMaxCount = 33", screen);
        Assert.Contains("textSkinUnlockCount = 4", screen);
        Assert.Contains("textSkinMaxCount = 51", screen);
        Assert.Contains("textRaceLevel = Track 1", screen);
        Assert.Contains("NEW RACE", screen);
        // Do returns only what was printed since its last call, so the banner is absent through 14
        // seconds and shown by 16.
        Assert.DoesNotContain("[ads] banner shown", play.Do("wait 13"));
        Assert.Contains("[ads] banner shown", play.Do("wait 2"));
    }
}

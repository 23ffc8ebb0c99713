/*
 * Drives the meta-game screens through Play, which restarts the program for each test and returns
 * what the commands print. The screens covered are skins, roads and tails with their unlock goals,
 * the settings toggles by cohort, store purchases, popup closing, and the daily, rate and
 * try-challenge popups. Tests read the GameInfo and UI singletons directly and raise game stats to
 * reach goals without playing. Several start a second Play on the same prefs file to check that a
 * choice survives a relaunch.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MetaTests
{
    /// <summary>
    /// These are getters rather than stored fields, so each use reads Instance again after a new
    /// Play has restarted the program.
    /// </summary>
    static GameInfo Info { get { return MonoSingleton<GameInfo>.Instance; } }
    static UI Ui { get { return MonoSingleton<UI>.Instance; } }

    /// <summary>
    /// Picks the screen dump's line that starts with "open:", which names the open screen and
    /// popups; First throws if no such line is printed.
    /// </summary>
    static string Open(Play play)
    {
        return play.Screen().Split('\n').First(l => l.StartsWith("open:"));
    }

    [Fact]
    public void J12_SkinsScreenShowsGoalsAndAppliesTheChosenSkin()
    {
        // An empty prefs file kept by its path, so the relaunch at the end loads what this run
        // saved.
        string prefs = Play.SavedPrefs("");
        var play = new Play(prefs: prefs);
        play.Do("wait 1");
        // Five games are counted directly, so skin 7's goal of 20 games shows 5 of 20, which gives
        // a gauge of 5 / 20 = 0.25.
        Info.IncreaseGameStat(GameInfo.STAT_PLAYGAMES, 5);
        string screen = play.Do("press ready UIReady.OnBalls", "wait 0.5", "press skinButton7 UISkinButton.OnSelect", "screen");
        Assert.Contains("skin/curCount = 2", screen);
        Assert.Contains("skin/maxCount = 30", screen);
        Assert.Contains("skinPopup/desc = Play 20 games", screen);
        Assert.Contains("skinPopup/count = 5", screen);
        Assert.Contains("skinPopup/max = 20", screen);
        Assert.Equal(0.25f, Ui.skinPopup.gauge.fillAmount);

        // Each popup is closed with No before the next button is pressed; skin 26's goal is a
        // calendar day, shown both on the popup and on the button itself.
        screen = play.Do("press skinPopup MsgBox.OnNo", "press skinButton26 UISkinButton.OnSelect", "screen");
        Assert.Contains("skinPopup/hiddenDesc = Day 2", screen);
        Assert.Contains("skinButton26/hiddenDesc = Day 2", screen);

        // Choosing skin 2 and leaving returns to the ready screen with no interstitial, recolours
        // the camera and gives ball1 the skin's material.
        string shown = play.Do("press skinPopup MsgBox.OnNo", "press skinButton2 UISkinButton.OnSelect", "press skin UISkin.OnExit", "wait 1", "screen");
        Assert.DoesNotContain("[ads] interstitial", shown);
        Assert.Contains("open: ready\n", shown);
        Assert.Contains("camera: #7D0D0D", shown);
        Assert.Equal("Red2", GameObject.Find("ball1").GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(0, EngineHost.Errors);

        // A relaunch on the same prefs file brings back the chosen skin's camera colour from the
        // save.
        play = new Play(prefs: prefs);
        Assert.Contains("camera: #7D0D0D", play.Do("wait 1", "screen"));
    }

    [Fact]
    public void J13_RoadsScreenAppliesTheChosenRoad()
    {
        string prefs = Play.SavedPrefs("");
        var play = new Play(prefs: prefs);
        play.Do("wait 1");
        // Two play days are counted directly, so road 8's three-day goal reads a count of 2.
        Info.IncreaseGameStat(GameInfo.STAT_PLAYDAYS, 2);
        string screen = play.Do("press ready UIReady.OnBalls", "wait 0.5", "press skin UISkin.OnRoad", "wait 0.5",
            "press roadButton8 UIRoadButton.OnSelect", "screen");
        Assert.Contains("road/curCount = 2", screen);
        Assert.Contains("road/maxCount = 15", screen);
        Assert.Contains("skinPopup/desc = Play 3 days", screen);
        Assert.Contains("skinPopup/count = 2", screen);

        play.Do("press skinPopup MsgBox.OnNo", "press roadButton7 UIRoadButton.OnSelect", "press road UIRoad.OnExit", "wait 1");
        // After leaving, the open line no longer names the road screen, and the spawned road
        // object carries road 7's material.
        Assert.DoesNotContain("road", Open(play));
        Assert.Equal("road7", GameObject.Find("Road(Clone)").GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(0, EngineHost.Errors);

        // A relaunch on the same file keeps road 7.
        play = new Play(prefs: prefs);
        play.Do("wait 1");
        Assert.Equal("road7", GameObject.Find("Road(Clone)").GetComponent<MeshRenderer>().sharedMaterial.name);
    }

    [Fact]
    public void J14_TailsScreenReplacesTheBallsTail()
    {
        string prefs = Play.SavedPrefs("");
        var play = new Play(prefs: prefs);
        play.Do("wait 1");
        // Ten games are counted, although tail 4's shown goal counts revives instead.
        Info.IncreaseGameStat(GameInfo.STAT_PLAYGAMES, 10);
        string screen = play.Do("press ready UIReady.OnBalls", "wait 0.5", "press skin UISkin.OnTail", "wait 0.5",
            "press tailButton4 UITailButton.OnSelect", "screen");
        Assert.Contains("tail/curCount = 2", screen);
        Assert.Contains("tail/maxCount = 6", screen);
        Assert.Contains("skinPopup/desc = Use 3 revive chances", screen);

        play.Do("press skinPopup MsgBox.OnNo", "press tailButton2 UITailButton.OnSelect", "press tail UITail.OnExit", "wait 1");
        // The tail holder keeps exactly one child after the swap, the tail 2 prefab, so the old
        // tail was replaced rather than stacked.
        Transform tail = Player.Instance.tail.transform;
        Assert.Equal(1, tail.childCount);
        Assert.Equal("tail2(Clone)", tail.GetChild(0).name);
        Assert.Equal(0, EngineHost.Errors);

        play = new Play(prefs: prefs);
        play.Do("wait 1");
        Assert.Equal("tail2(Clone)", Player.Instance.tail.transform.GetChild(0).name);
    }

    [Fact]
    public void Tails_EachUnlocksByAGoalTheGameCounts()
    {
        // SavedPrefs turns each space into a tab, giving one KEY VALUE pair per line; with these
        // stats all six tails count as unlocked.
        var play = new Play(prefs: Play.SavedPrefs("BestScore 300\nPLAYGAMES 50\nPLAYDAYS 2\nUSEREVIVE 3\n"));
        Assert.Contains("tail/curCount = 6", play.Do("wait 1", "press ready UIReady.OnBalls", "wait 0.5", "press skin UISkin.OnTail", "wait 0.5", "screen"));
    }

    [Fact]
    public void J15_NewSkinAndDailyCalendarPopUpOnTheReadyScreen()
    {
        var play = new Play();
        // One finished game returns to the ready screen with the new-skin alarm and the daily
        // calendar, whose first slot shows skin 25's icon.
        play.Game();
        string screen = play.Screen();
        Assert.Contains("skinAlarmPopup", screen);
        Assert.Contains("dailyHiddenSkinPopup", screen);
        Assert.Contains("skinNotice/label = NEW SKIN", screen);
        Image day1 = Ui.dailyHiddenSkinPopup.skin[0].transform.Find("Image").GetComponent<Image>();
        Assert.Equal(MonoSingleton<SkinManager>.Instance.GetSkinInfo(25).icon, day1.sprite);

        // Accepting the alarm equips skin 25 at once, with no interstitial; the NEW SKIN badge
        // stays until the skins screen has been visited.
        screen = play.Do("press skinAlarmPopup MsgBox.OnYes", "wait 1", "screen");
        Assert.DoesNotContain("[ads] interstitial", screen);
        Assert.Contains("camera: #4C0D0D", screen);
        Assert.Contains("skinNotice/label = NEW SKIN", screen);
        Assert.Equal(25, MonoSingleton<SkinManager>.Instance.skinId);

        screen = play.Do("press ready UIReady.OnBalls", "wait 0.5", "press skin UISkin.OnExit", "wait 0.5", "screen");
        Assert.DoesNotContain("NEW SKIN", screen);
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void J16_SettingsFanOutAndTheTogglesSilenceVibrationAndSound()
    {
        string prefs = Play.SavedPrefs("");
        // Both the ADD_SOUND cohort and the GDPR flag are set, so the settings fan-out holds sound
        // and privacy entries besides vibration.
        var play = new Play(cohort: "ADD_SOUND", gdpr: "1", prefs: prefs);
        string screen = play.Do("wait 1", "press ready UIReady.OnSetting", "wait 0.5", "screen");
        Assert.Contains("vibrate/label", screen);
        Assert.Contains("sound/label", screen);
        Assert.Contains("imgPrivacyPolicy/label", screen);
        Assert.Contains("[gdpr] privacy settings shown", play.Do("press ready UIReady.OnPrivacyPolicy"));

        // Both toggles are switched on and the second OnSetting folds the fan-out; the run that
        // follows must print neither [vibrate] nor [sound], so "on" means silenced.
        screen = play.Do("press ready UIReady.OnVibrate true", "press ready UIReady.OnSound true", "press ready UIReady.OnSetting", "wait 0.5", "screen");
        Assert.DoesNotContain("vibrate/label", screen);
        Assert.DoesNotContain("imgPrivacyPolicy/label", screen);
        // StartRun gets past the tutorial; 2.5 seconds of play must bring a colour change.
        play.StartRun();
        string run = play.Do("wait 2.5");
        Assert.Contains("player: colour Green", play.Screen());
        Assert.DoesNotContain("[vibrate]", run);
        Assert.DoesNotContain("[sound]", run);
        Assert.Equal(0, EngineHost.Errors);

        // A relaunch without GDPR on the same prefs loads both toggles as on.
        play = new Play(cohort: "ADD_SOUND", prefs: prefs);
        play.Do("wait 1");
        Assert.True(Ui.ready.vibrate.isOn);
        Assert.True(Ui.ready.sound.isOn);
    }

    [Fact]
    public void Settings_SoundEntryOnlyInAddSoundCohort_PrivacyOnlyUnderGdpr()
    {
        var play = new Play();
        string screen = play.Do("wait 1", "press ready UIReady.OnSetting", "wait 0.5", "screen");
        Assert.Contains("vibrate/label", screen);
        Assert.DoesNotContain("sound/label", screen);
        Assert.DoesNotContain("imgPrivacyPolicy/label", screen);
        // A hidden entry is no button, nor is a toggle pressed with an unreadable value.
        foreach (string call in new[] { "UIReady.OnSound true", "UIReady.OnPrivacyPolicy", "UIReady.OnShop", "UIReady.OnVibrate maybe" })
            Assert.StartsWith("not a button on screen: " + call.Split(' ')[0], play.Do("press ready " + call));
        // None of the refused presses changed a setting, so sound and vibration both stay in use.
        Assert.True(Info.UseSound && Info.UseVibrate);
    }

    [Fact]
    public void J17_StoreAnswersUnpaidAndTheGameShowsTheFailure()
    {
        // In the ADD_SHOP cohort the ready screen offers only a Shop button, not the separate No
        // Ads or heart buttons.
        var play = new Play(cohort: "ADD_SHOP");
        string screen = play.Do("wait 1", "screen");
        Assert.Contains("btnShop/label = Shop", screen);
        Assert.DoesNotContain("btnNoAds/label", screen);
        Assert.DoesNotContain("btnBuyHeart/label", screen);

        screen = play.Do("press ready UIReady.OnShop", "screen");
        Assert.Contains("shopPopup/btnNoAdsInShop/label = No Ads", screen);
        // Each store button maps to its product id; the store answers unpaid, and the failure
        // notice is closed with No before the next button.
        foreach (var (button, product) in new[] { ("NoAds", IAPPurchase.productId1), ("BuyGem1", IAPPurchase.gem1), ("BuyGem2", IAPPurchase.gem2), ("BuyGem3", IAPPurchase.gem3) })
        {
            string bought = play.Do("press ready UIReady.On" + button, "screen");
            Assert.Contains("[store] purchase " + product + ": unpaid", bought);
            Assert.Contains("noticePopup/text = PurchasingUnavailable", bought);
            play.Do("press noticePopup MsgBox.OnNo");
        }
        Assert.Contains("[store] restore: nothing to restore", play.Do("press ready UIReady.OnRestore"));
        // Only a completed purchase grants: the reward handlers are no buttons.
        foreach (string call in new[] { "ready UIReady.OnSuccessBuyGem " + IAPPurchase.gem3, "GameController GameStateEnd.OnBuyReviveLifeSuccess", "GameInfo GameInfo.set_Star 9999" })
            Assert.Contains("not a button on screen", play.Do("press " + call));
        // The heart purchase asks for confirmation first; Yes sends it to the store, which again
        // answers unpaid.
        screen = play.Do("press ready UIReady.OnBuyHeart", "press buyHeartPopup MsgBox.OnYes", "screen");
        Assert.Contains("[store] purchase " + IAPPurchase.productId2 + ": unpaid", screen);
        Assert.Contains("noticePopup/text = PurchasingUnavailable", screen);

        // Nothing was granted: stars stay at the launch value of 520, there are no revive lives,
        // the player is not premium, and no button is disabled.
        Assert.Contains("textStar = 520", screen);
        Assert.Equal(0, Info.ReviveLife);
        Assert.False(VoodooSauce.IsPremium());
        Assert.DoesNotContain("disabled:", screen);
        Assert.Equal(0, EngineHost.Errors);
    }

    /// <summary>The test's own call of the purchase-complete handler, which the unpaid store never makes.</summary>
    static string Complete(Play play, string product)
    {
        UnityEngine.Object.FindObjectOfType<IAPPurchase>().OnPurchaseComplete(product);
        return play.Screen();
    }

    [Fact]
    public void Store_OnlyACompletedPurchaseGrantsItsReward()
    {
        var play = new Play();
        play.Do("wait 1");
        // Stars accumulate from 520: gem1 adds 100 (620), gem2 adds 330 (950) and gem3 adds 600
        // (1550).
        Assert.Contains("textStar = 620", Complete(play, IAPPurchase.gem1));
        Assert.Contains("textStar = 950", Complete(play, IAPPurchase.gem2));
        Assert.Contains("textStar = 1550", Complete(play, IAPPurchase.gem3));

        Assert.Contains("noticePopup/text = Success to purchase!", Complete(play, IAPPurchase.productId2));
        // The heart product grants ten revive lives.
        Assert.Equal(10, Info.ReviveLife);

        // Waits until the banner is up, so removing ads can be seen hiding it.
        Assert.Contains("[ads] banner shown", play.Do("wait 15"));
        Assert.DoesNotContain("disabled:", play.Screen());
        // No Ads hides the banner, disables three ready-screen buttons and the shop's No Ads
        // button, and marks the player premium.
        string screen = Complete(play, IAPPurchase.productId1);
        Assert.Contains("[ads] banner hidden", screen);
        Assert.Contains("noticePopup/text = Success to remove Ads!", screen);
        foreach (string button in new[] { "btnNoAds", "btnRestore", "btnNoAds_Android" })
            Assert.Contains("disabled: UI/ready/" + button + "\n", screen);
        Assert.False(Ui.ready.btnNoAdsInShop.interactable);
        Assert.True(VoodooSauce.IsPremium());
    }

    [Fact]
    public void J18_ClosePopupClosesTheMostRecentPopup()
    {
        var play = new Play(cohort: "ADD_SHOP");
        // The heart popup is opened on top of the shop; ClosePopup returns true and closes only
        // the most recent popup.
        play.Do("wait 1", "press ready UIReady.OnShop", "press ready UIReady.OnBuyHeart");
        Assert.True(Info.ClosePopup());
        Assert.Contains("shopPopup", Open(play));
        Assert.DoesNotContain("buyHeartPopup", Open(play));
        // Closing the heart popup this way sends nothing to the store.
        Assert.DoesNotContain("[store]", play.Do("wait 0.1"));

        // In the reverse order the shop is on top and closes first; a third call finds nothing,
        // returns false and leaves only the ready screen.
        play.Do("press ready UIReady.OnBuyHeart", "press ready UIReady.OnShop");
        Assert.True(Info.ClosePopup());
        Assert.Contains("buyHeartPopup", Open(play));
        Assert.DoesNotContain("shopPopup", Open(play));
        Assert.True(Info.ClosePopup());
        Assert.False(Info.ClosePopup());
        Assert.Equal("open: ready", Open(play));
        Assert.Equal(0, EngineHost.Errors);
    }

    [Fact]
    public void DailyHiddenSkin_OncePerNewPlayDay_DaysOneToSix()
    {
        // The save holds two play days, an old day stamp and two daily skins gained (25 and 26);
        // the calendar shows not at launch but after a finished game.
        var play = new Play(prefs: Play.SavedPrefs("PLAYDAYS 2\nPLAYDAYS_TIMESTAMP 01/01/2000\nGAINED_DAILYSKIN 2\nUNLOCKEDSKIN_25 1\nUNLOCKEDSKIN_26 1\n"));
        play.Do("wait 1");
        Assert.DoesNotContain("dailyHiddenSkinPopup", Open(play));
        play.Game();
        Assert.Contains("dailyHiddenSkinPopup", Open(play));
        // After the game, day 3's slot shows skin 27, which is now gained and saved; day 4's slot
        // does not yet show skin 28's icon.
        Image[] slots = Ui.dailyHiddenSkinPopup.skin.Select(s => s.transform.Find("Image").GetComponent<Image>()).ToArray();
        Assert.Equal(MonoSingleton<SkinManager>.Instance.GetSkinInfo(27).icon, slots[2].sprite);
        Assert.NotEqual(MonoSingleton<SkinManager>.Instance.GetSkinInfo(28).icon, slots[3].sprite);
        Assert.Equal(3, PlayerPrefs.GetInt("GAINED_DAILYSKIN"));
        Assert.Equal(1, PlayerPrefs.GetInt("UNLOCKEDSKIN_27"));

        // A second game on the same day brings no calendar.
        play.Game();
        Assert.DoesNotContain("dailyHiddenSkinPopup", Open(play));

        // With six days and six daily skins saved, a new day raises the count to 7 but the
        // calendar, which covers days one to six, stays closed.
        play = new Play(prefs: Play.SavedPrefs("PLAYDAYS 6\nPLAYDAYS_TIMESTAMP 01/01/2000\nGAINED_DAILYSKIN 6\n"));
        play.Game();
        Assert.Equal(7, Info.GetAchieveGameStat(GameInfo.STAT_PLAYDAYS));
        Assert.DoesNotContain("dailyHiddenSkinPopup", Open(play));
    }

    [Fact]
    public void RatePopup_OnceAfterMoreThanFifteenGames_NotBeforeAPlay()
    {
        // Twenty saved games but none played since launch, so the rate popup is refused.
        var play = new Play(prefs: Play.SavedPrefs("PLAYGAMES 20\n"));
        Assert.DoesNotContain("ratePopup", play.Do("wait 1", "press ready UIReady.ShowRatePopup", "screen"));

        // Starting from 14 saved games, the popup is still refused after 15 and shows after 16;
        // once dismissed with No, it does not return.
        play = new Play(prefs: Play.SavedPrefs("PLAYGAMES 14\n"));
        play.Game();
        Assert.DoesNotContain("ratePopup", play.Do("press ready UIReady.ShowRatePopup", "screen"));
        play.Game();
        Assert.Contains("ratePopup/text = Enjoying", play.Do("press ready UIReady.ShowRatePopup", "screen"));
        Assert.DoesNotContain("ratePopup", play.Do("press ratePopup MsgBox.OnNo", "press ready UIReady.ShowRatePopup", "screen"));
    }

    [Fact]
    public void TryChallengesPopup_InItsCohortAfterThreeEndlessTries()
    {
        // In the FORCE_SEE_CHALLENGE cohort the popup follows the third endless game and appears
        // only once; outside the cohort, three games bring nothing.
        var play = new Play(cohort: "FORCE_SEE_CHALLENGE");
        play.Game();
        play.Game();
        Assert.DoesNotContain("tryChallengePopup", Open(play));
        play.Game();
        Assert.Contains("tryChallengePopup/text = Try Classic mode!", play.Screen());
        play.Do("press tryChallengePopup MsgBox.OnNo");
        play.Game();
        Assert.DoesNotContain("tryChallengePopup", Open(play));

        play = new Play();
        for (int i = 0; i < 3; i++)
            play.Game();
        Assert.DoesNotContain("tryChallengePopup", Open(play));
    }

    [Fact]
    public void SkinTable_UnlockRules()
    {
        new Play().Do("wait 1");
        // Table 7 has the 20-game goal: 19 games give 19 / 20 = 0.95, and 9 more make 28, which
        // reads as a rate of 1.
        SkinTable games = MonoSingleton<SkinManager>.Instance.GetTable(7);
        Info.IncreaseGameStat(GameInfo.STAT_PLAYGAMES, 19);
        Assert.False(games.IsUnlocked());
        // IsNewUnlocked turns true at the unlock and false again after ConfirmUnlock with the same
        // key pattern.
        Assert.False(games.IsNewUnlocked("UNLOCKEDSKIN_{0}"));
        Assert.Equal(0.95f, games.GetAchieveRate());
        Info.IncreaseGameStat(GameInfo.STAT_PLAYGAMES, 9);
        Assert.True(games.IsUnlocked());
        Assert.Equal(1f, games.GetAchieveRate());
        Assert.True(games.IsNewUnlocked("UNLOCKEDSKIN_{0}"));
        games.ConfirmUnlock("UNLOCKEDSKIN_{0}");
        Assert.False(games.IsNewUnlocked("UNLOCKEDSKIN_{0}"));

        // Table 1 is unlocked from the start and does not count as newly unlocked.
        SkinTable free = MonoSingleton<SkinManager>.Instance.GetTable(1);
        Assert.True(free.IsUnlocked());
        Assert.False(free.IsNewUnlocked("UNLOCKEDSKIN_{0}"));
    }
}

/*
 * Builds the canvas that holds every screen and popup of UI. Each one is made with View, so it has
 * a child "panel", starts hidden and has placeholders in its empty fields. After that, labels,
 * hidden sub-objects, prefabs and arrays are set by hand. Each click is wired with Wire or
 * NewButton to a public method of a screen, a game state on the controller, GameLogic or
 * RaceManager. The "press" command only runs a method that an active, interactable button is wired
 * to, so this wiring decides which calls can be pressed. The only exceptions are the two
 * unbuttoned calls.
 */
using System.Linq;
using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The UI: every screen and popup that UI names, as children of one canvas, each with blank
/// placeholders for its fields; only what carries meaning is set by hand (prefabs, arrays, labels,
/// modes and stage numbers, and the method each button's click calls).
/// </summary>
public static partial class Scenes
{
    static void BuildUI(FxGainStar gainStar, GameObject controller)
    {
        // Canvas and UI share one object, and every view is created under its transform.
        UI ui = Node("UI", null, typeof(Canvas), typeof(UI)).GetComponent<UI>();
        Transform root = ui.transform;
        GameStateEnd end = controller.GetComponent<GameStateEnd>();
        GameStateInGame inGame = controller.GetComponent<GameStateInGame>();

        ui.ready = View<UIReady>("ready", root);
        // The Android and iOS settings lists are one shared array holding the settings button and
        // the two toggles.
        ui.ready.settingAndroid = new[] { ui.ready.btnSetting.gameObject, ui.ready.vibrate.gameObject, ui.ready.sound.gameObject };
        ui.ready.settingIOS = ui.ready.settingAndroid;
        Label(ui.ready.vibrate.transform, "Vibration off");
        Label(ui.ready.sound.transform, "Sound off");
        Label(ui.ready.imgPrivacyPolicy.transform, "Privacy");
        // The privacy button and the tap panel are hidden here, so they cannot be pressed until
        // the game shows them.
        ui.ready.imgPrivacyPolicy.gameObject.SetActive(false);
        Label(ui.ready.panel.transform, "TAP TO START");
        Label(ui.ready.textScore.transform, "BEST");
        Label(ui.ready.textTrack.transform, "ROAD");
        Label(ui.ready.raceNotice.transform, "NEW RACE");
        Label(ui.ready.skinNotice.transform, "NEW SKIN");
        Label(ui.ready.challengeNotice.transform, "NEW STAGE");
        Label(ui.ready.btnNoAds.transform, "No Ads");
        Label(ui.ready.btnShop.transform, "Shop");
        Label(ui.ready.btnBuyHeart.transform, "Buy lives");
        Label(ui.ready.btnNoAdsInShop.transform, "No Ads");
        ui.ready.panel.SetActive(false);
        // Tap to start, then the ready screen's buttons and toggles.
        Wire(ui.ready.panel, controller.GetComponent<GameStateReady>(), "End");
        // The tuple array mixes button components' objects with fields that are already
        // GameObjects. Three different buttons all call OnNoAds.
        foreach (var (button, method) in new[] { (ui.ready.btnSkin.gameObject, "OnBalls"), (ui.ready.btnSetting.gameObject, "OnSetting"),
            (ui.ready.vibrate.gameObject, "OnVibrate"), (ui.ready.sound.gameObject, "OnSound"), (ui.ready.imgPrivacyPolicy.gameObject, "OnPrivacyPolicy"),
            (ui.ready.btnNoAds.gameObject, "OnNoAds"), (ui.ready.btnNoAds_Android.gameObject, "OnNoAds"), (ui.ready.btnNoAdsInShop.gameObject, "OnNoAds"),
            (ui.ready.btnRestore.gameObject, "OnRestore"), (ui.ready.btnShop, "OnShop"), (ui.ready.btnBuyHeart, "OnBuyHeart"), (ui.ready.btnRace, "OnRace") })
            Wire(button, ui.ready, method);
        // NewButton drops the "On" from the method name: "OnChallenges" makes "btnChallenges"
        // labelled "Challenges".
        NewButton(ui.ready.transform, ui.ready, "OnChallenges");
        NewButton(ui.ready.transform, ui.ready, "OnRanking");

        ui.ingame = View<UIInGame>("ingame", root);
        // Each effect is a prefab whose child 0 is its Text. The empty strings leave the text for
        // the game to set.
        ui.ingame.fxGreat = Effect("fxGreat", "");
        ui.ingame.fxLap = Effect("fxLap", "");
        ui.ingame.fxAwesome = Effect("fxAwesome", "AWESOME");
        ui.ingame.fxNewBest = Effect("fxNewBest", "NEW BEST");
        ui.ingame.fxMiss = Effect("fxMiss", "MISS");
        ui.ingame.fxMiss.AddComponent<AniDownToUp>();
        // Unlike fxMiss, this field takes the AniDownToUp component that AddComponent returns, not
        // the object.
        ui.ingame.fxGood = Effect("fxGood", "").AddComponent<AniDownToUp>();
        ui.ingame.fxPerfect = gainStar;
        // Two minimaps are built the same way, and MakeMiniMap leaves both hidden.
        ui.ingame.minimap = MakeMiniMap("minimap", ui.ingame.transform);
        ui.ingame.minimap_test = MakeMiniMap("minimap_test", ui.ingame.transform);
        // The mode panels and the revive and challenge texts start hidden.
        foreach (GameObject panel in new[] { ui.ingame.panelSpeedMode, ui.ingame.panelRaceMode, ui.ingame.panelWordMode })
            panel.SetActive(false);
        foreach (Graphic g in new Graphic[] { ui.ingame.textReviveTimer, ui.ingame.challengePoint, ui.ingame.challengeTargetPoint, ui.ingame.challengeSec, ui.ingame.challengeTimer })
            g.gameObject.SetActive(false);

        ui.end = View<UIEnd>("end", root);
        // The star prefab is an Image outside the scene.
        ui.end.starPrefab = Prefab("star", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        // The end screen's revive buttons call GameStateEnd, and the returned countdown is stored
        // as reviveTimer.
        ui.end.reviveTimer = RevivePanel(ui.end.panelRevive, ui.end.btnRevive, ui.end.textCurrentReviveLife, ui.end.buyReviveLife, ui.end.reviveByLife, end);
        NewButton(ui.end.transform, end, "OnTryAgain", "Try again");
        NewButton(ui.end.transform, end, "OnGoMain", "Main");
        Label(ui.end.newBest.transform, "NEW BEST");
        Label(ui.end.newBestTrack.transform, "NEW BEST ROAD");

        ui.tutorial = View<UITutorial>("tutorial", root);
        Label(ui.tutorial.transform, "Drag to steer");
        ui.pause = View<UIPause>("pause", root);
        Label(ui.pause.transform, "PAUSED");
        // On the pause screen, "Resume" calls the in-game state's OnTryAgain, and "Main" calls its
        // OnGoMain.
        NewButton(ui.pause.transform, inGame, "OnTryAgain", "Resume");
        NewButton(ui.pause.transform, inGame, "OnGoMain", "Main");

        ui.skin = View<UISkin>("skin", root);
        ui.skin.nodePrefab = ListNode<UISkinButton>("skinButton");
        ui.road = View<UIRoad>("road", root);
        ui.road.nodePrefab = ListNode<UIRoadButton>("roadButton");
        ui.tail = View<UITail>("tail", root);
        ui.tail.nodePrefab = ListNode<UITailButton>("tailButton");
        // Each list screen gets an exit button and buttons to the other two lists. The skin
        // screen, for example, gets btnExit, btnRoad and btnTail, all calling methods of UISkin.
        foreach (var (screen, other1, other2) in new (Component, string, string)[] { (ui.skin, "OnRoad", "OnTail"), (ui.road, "OnSkin", "OnTail"), (ui.tail, "OnSkin", "OnRoad") })
        {
            foreach (string method in new[] { "OnExit", other1, other2 })
                NewButton(screen.transform, screen, method);
        }

        ui.challenge = View<UIChallenge>("challenge", root);
        // Makes one page per mode, in this order, and the array index follows that order.
        ui.challenge.challengeList = new[] { GameMode.CLASSIC, GameMode.SPEED, GameMode.WORD, GameMode.TWOTRACK }
            .Select(mode => ChallengePage(ui.challenge.panelLists, mode)).ToArray();
        Wire(ui.challenge.btnLeft.gameObject, ui.challenge, "OnLeft");
        Wire(ui.challenge.btnRight.gameObject, ui.challenge, "OnRight");
        NewButton(ui.challenge.transform, ui.challenge, "OnExit");
        ui.challengeReady = View<UIChallengeReady>("challengeReady", root);
        // Each mission kind's texts sit on its own sub-panel.
        ui.challengeReady.msg.transform.SetParent(ui.challengeReady.panelChallenge.transform, false);
        // The race texts are moved onto the race sub-panel and the word texts onto the word
        // sub-panel, so hiding a panel also hides its texts.
        foreach (Text t in new[] { ui.challengeReady.raceTrack, ui.challengeReady.raceDesc })
            t.transform.SetParent(ui.challengeReady.panelRace.transform, false);
        foreach (Text t in new[] { ui.challengeReady.wordMission, ui.challengeReady.wordDesc })
            t.transform.SetParent(ui.challengeReady.panelWord.transform, false);
        foreach (GameObject panel in new[] { ui.challengeReady.panelChallenge, ui.challengeReady.panelRace, ui.challengeReady.panelWord })
            panel.SetActive(false);
        // The mission's ready screen starts it on a tap.
        Wire(ui.challengeReady.gameObject, GameLogic.Instance, "OnStart");
        // The complete screen's buttons call GameLogic, except skip track, which calls
        // RaceManager.
        ui.challengeComplete = View<UIChallengeComplete>("challengeComplete", root);
        ui.challengeComplete.text.text = "COMPLETE!";
        Label(ui.challengeComplete.panelRaceComplete.transform, "TRACK CLEARED");
        Label(ui.challengeComplete.panelRaceFailOnComplete.transform, "Goal not reached");
        Label(ui.challengeComplete.raceSkipTrack.transform, "Skip track");
        // Skip track is wired while hidden, so pressing it fails until the game shows it.
        ui.challengeComplete.raceSkipTrack.SetActive(false);
        ui.challengeComplete.panelRaceComplete.SetActive(false);
        ui.challengeComplete.panelRaceFailOnComplete.SetActive(false);
        Wire(ui.challengeComplete.raceSkipTrack, RaceManager.Instance, "OnSkipTrack");
        NewButton(ui.challengeComplete.transform, GameLogic.Instance, "OnTapToContinue", "Tap to continue");
        NewButton(ui.challengeComplete.transform, GameLogic.Instance, "OnGoMain", "Main");
        ui.challengeFail = View<UIChallengeFail>("challengeFail", root);
        // The fail screen's revive panel is wired to GameStateEnd too, the same as the end
        // screen's.
        ui.challengeFail.reviveTimer = RevivePanel(ui.challengeFail.panelRevive, ui.challengeFail.btnRevive, ui.challengeFail.textCurrentReviveLife,
            ui.challengeFail.buyReviveLife, ui.challengeFail.reviveByLife, end);
        NewButton(ui.challengeFail.transform, GameLogic.Instance, "OnGoMain", "Main");
        ui.challengeFail.textFail.text = "FAILED";
        // The fail screen's extra texts start hidden.
        foreach (Text t in new[] { ui.challengeFail.textPlusSec, ui.challengeFail.textRaceRank, ui.challengeFail.textRaceRankTh, ui.challengeFail.textRaceSubject })
            t.gameObject.SetActive(false);

        ui.fade = View<UIFade>("fade", root);
        ui.fade.loadingText.text = "Loading...";
        // A null title leaves the popup's text as Fill made it. Every popup gets btnYes and btnNo,
        // which call its own OnYes and OnNo.
        ui.noticePopup = Popup<MsgBox>(root, "noticePopup", null);
        ui.msgPopup = Popup<MsgBox>(root, "msgPopup", null);
        ui.ratePopup = Popup<MsgBox>(root, "ratePopup", null);
        ui.skinPopup = Popup<UISkinConditionPopup>(root, "skinPopup", "Locked");
        ui.buySkinPopup = Popup<UISkinConditionPopup>(root, "buySkinPopup", "Buy this skin?");
        ui.skinAlarmPopup = Popup<UISkinConditionPopup>(root, "skinAlarmPopup", "New skin unlocked! Use it?");
        ui.skinAlarmPopupTest = Popup<UISkinConditionPopup>(root, "skinAlarmPopupTest", "New skin unlocked! See the skins?");
        ui.challengeStartPopup = Popup<UIPopupChallengeStart>(root, "challengeStartPopup", "Start");
        // The word texts sit on the word panel, hidden for the other modes.
        foreach (Text t in new[] { ui.challengeStartPopup.wordSubTitle, ui.challengeStartPopup.wordMsg })
            t.transform.SetParent(ui.challengeStartPopup.wordPanel.transform, false);
        ui.buyHeartPopup = Popup<UIPopupBuyHeart>(root, "buyHeartPopup", "Buy 10 lives?");
        ui.dailyHiddenSkinPopup = Popup<UIPopupDailyHiddenSkin>(root, "dailyHiddenSkinPopup", "Daily hidden skin");
        // Six day slots, each an Image with an inner child "Image", are paired by index with the
        // six "Day n" labels below.
        ui.dailyHiddenSkinPopup.skin = Enumerable.Range(1, 6).Select(day =>
        {
            Image slot = Ui("skin" + day, ui.dailyHiddenSkinPopup.transform, typeof(Image)).GetComponent<Image>();
            Ui("Image", slot.transform, typeof(Image));
            return slot;
        }).ToArray();
        ui.dailyHiddenSkinPopup.day = Enumerable.Range(1, 6).Select(day => Label(ui.dailyHiddenSkinPopup.transform, "Day " + day, "day" + day)).ToArray();
        ui.tryChallengePopup = Popup<UIPopupTryChallenges>(root, "tryChallengePopup", null);
        ui.shopPopup = Popup<UIShopPopup>(root, "shopPopup", "Shop");
        // The shop's buttons, each showing its price: its own no-ads button, revive lives and the three gem packs.
        Transform shop = ui.shopPopup.transform;
        // The shop's no-ads button is moved out of the ready screen into the shop, but it stays
        // wired to the ready screen's OnNoAds.
        ui.ready.btnNoAdsInShop.transform.SetParent(shop, false);
        // The five shop buttons, in the order no ads, lives and three gem packs, each get an empty
        // "price" child label. prices holds these Text labels, not the buttons.
        ui.shopPopup.prices = new[] { ui.ready.btnNoAdsInShop.gameObject, NewButton(shop, ui.ready, "OnBuyHeart", "10 lives"),
            NewButton(shop, ui.ready, "OnBuyGem1", "100 stars"), NewButton(shop, ui.ready, "OnBuyGem2", "330 stars"), NewButton(shop, ui.ready, "OnBuyGem3", "600 stars") }
            .Select(button => Label(button.transform, "", "price")).ToArray();
    }

    /// <summary>
    /// The revive choices of the end and fail screens, on the revive panel that the screen hides when no
    /// revive is offered: the video, and a stored life, beside it the count of lives held or, with none,
    /// "Buy lives"; returns the countdown on the video button.
    /// </summary>
    static ActionRadial RevivePanel(GameObject panel, Button video, Text lives, GameObject buyLives, GameObject byLife, GameStateEnd end)
    {
        // The video button and the buy-lives button are labelled, and the lives count goes under
        // the revive-by-life object so that it shows and hides with it.
        Label(video.transform, "Revive (video)");
        Label(buyLives.transform, "Buy lives");
        lives.transform.SetParent(byLife.transform, false);
        // All three choices are moved onto the revive panel, so hiding the panel hides them all.
        foreach (Transform t in new[] { video.transform, buyLives.transform, byLife.transform })
            t.SetParent(panel.transform, false);
        Wire(video.gameObject, end, "OnRevive");
        Wire(buyLives, end, "OnBuyReviveLife");
        // Reviving with a life is a new "btnReviveByLife" button on the panel that calls
        // GameStateEnd.OnReviveByLife.
        NewButton(panel.transform, end, "OnReviveByLife", "Revive with a life");
        // The countdown view is made active, unlike the other views, and placed under the video
        // button.
        return View<ActionRadial>("reviveTimer", video.transform, true);
    }

    /// <summary>An effect prefab whose child 0 holds its Text.</summary>
    static GameObject Effect(string name, string text)
    {
        // The effect gets a RectTransform so that it can sit in the UI, and its label becomes
        // child 0.
        GameObject fx = Prefab(name, typeof(RectTransform));
        Label(fx.transform, text, "text");
        return fx;
    }

    static T Popup<T>(Transform root, string name, string title) where T : MsgBox
    {
        T box = View<T>(name, root);
        // Only a non-null title overwrites the popup's text.
        if (title != null)
            box.text.text = title;
        NewButton(box.transform, box, "OnYes");
        NewButton(box.transform, box, "OnNo");
        return box;
    }

    static GameObject ListNode<T>(string name) where T : Component
    {
        // The list node is a prefab that screens copy. Fill gives it placeholders before it is
        // wired, and Wire adds a Button because the node has none.
        GameObject node = Prefab(name, typeof(RectTransform), typeof(T));
        Fill(node.GetComponent<T>());
        return Wire(node, node.GetComponent<T>(), "OnSelect");
    }

    /// <summary>The HUD minimap: a ball that follows the current road's minimap line.</summary>
    static MiniMap MakeMiniMap(string name, Transform parent)
    {
        MiniMap map = Ui(name, parent, typeof(MiniMap)).GetComponent<MiniMap>();
        // The reference spline is made before Fill, so Fill leaves it as it is.
        map.minimapReference = Ui("minimapReference", map.transform, typeof(SplineComputer)).GetComponent<SplineComputer>();
        Fill(map);
        // Fill runs first, so the ball field is no longer empty when the follower is put on the
        // ball's object.
        map.follower = map.ball.gameObject.AddComponent<SplineFollower>();
        map.gameObject.SetActive(false);
        return map;
    }

    /// <summary>A page of the challenges screen: its counts and one button a stage.</summary>
    static UIChallengePanel ChallengePage(Transform parent, GameMode mode)
    {
        // Each page is named after its mode, for example "CLASSIC".
        UIChallengePanel page = Ui(mode.ToString(), parent, typeof(UIChallengePanel)).GetComponent<UIChallengePanel>();
        page.mode = mode;
        Fill(page);
        // GameLogic's table count for the mode gives the number of stage buttons, numbered from 1.
        // A count of 0 leaves the page with no buttons.
        int stages = GameLogic.Instance.GetTableCount(mode);
        for (int i = 1; i <= stages; i++)
        {
            UIChallengeButton button = Ui("stage" + i, page.transform, typeof(UIChallengeButton)).GetComponent<UIChallengeButton>();
            button.mode = mode;
            button.stageNumber = i;
            // Cleared stages use the colour (1, 0.8, 0).
            button.clearedColor = new Color(1f, 0.8f, 0f);
            Fill(button);
            // Each stage button is wired to its own OnSelect, so pressing it needs the page to be
            // active.
            Wire(button.gameObject, button, "OnSelect");
        }
        return page;
    }
}

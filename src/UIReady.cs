/*
 * Drives the ready (main menu) screen. Show reads scores, stars, toggles, challenge, skin and race
 * progress from the singleton managers and writes them to the labels. It then decides which
 * start-up popups to raise and, after half a second, shows the tap-to-start panel. Awake may
 * shorten settingAndroid by one entry for the player cohort, so every later loop over that array
 * sees the shorter list. The settings fold-out keeps its open state in isSettingOn: OnSetting
 * toggles it and InitSetting folds it back on each Show. Purchase handlers pass product ids to
 * VoodooSauce, and OnSuccessBuyGem credits stars by product name.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class UIReady : MonoBehaviour
{
    /// <summary>
    /// Tap-to-start panel, switched on by ShowTapToStart half a second after Show.
    /// </summary>
    public GameObject panel;

    // Android
    public GameObject panelAndroid;

    // Ui IOS
    public GameObject paneliOS;
    /// <summary>
    /// Settings fold-out items. Index 0 is the anchor the others slide out from and back to, and
    /// only indices 1 and up are shown, hidden or moved. OnSetting and InitSetting use this array
    /// on every platform.
    /// </summary>
    public GameObject[] settingAndroid;
    public GameObject[] settingIOS;

    /// <summary>
    /// True while the settings fold-out is open. OnSetting flips it and InitSetting forces it
    /// false.
    /// </summary>
    bool isSettingOn;

    /// <summary>
    /// StartHandMove slides guideHand along the width of guideLine.
    /// </summary>
    public Image guideHand;
    public Image guideLine;
    public Text textScore;
    public Text textTrack;
    public Text textStar;
    public Toggle vibrate;
    public Toggle sound;
    public GameObject fxComingSoon;

    public Button btnNoAds;
    public Button btnRestore;
    public Button btnNoAds_Android;
    public Button btnSetting;
    public Image imgPrivacyPolicy;

    public Text textChallengeClearCount;
    public Text textChallengeMaxCount;
    public Image challengeNotice;
    public Image skinNotice;
    public Text textSkinUnlockCount;
    public Text textSkinMaxCount;
    public Button btnSkin;
    public Text textRaceLevel;
    public GameObject raceNotice;

    /// <summary>
    /// Looping hand animation. Nothing here sets it back to null, so StartHandMove builds it at
    /// most once per instance.
    /// </summary>
    Sequence seqHandMove;

    public GameObject btnRace;
    public GameObject btnShop;
    public GameObject btnBuyHeart;

    public Button btnNoAdsInShop;

    void Awake()
    {
        // 설정 버튼에 사운드 설정 해제
        if ( VoodooSauce.GetPlayerCohort() != "ADD_SOUND" )
        {                    
            // The last item is hidden and then dropped from the array, so the fold-out loops
            // neither show nor move it; for example, 4 items become 3. This step needs
            // settingAndroid to hold at least one entry.
            settingAndroid[settingAndroid.Length - 1].SetActive( false );
            
            // Copies every entry except the last into a new array one shorter.
            GameObject[] newArray = new GameObject[settingAndroid.Length - 1];
            for(int i = 0; i < settingAndroid.Length - 1; i++ )
            {
                newArray[i] = settingAndroid[i];
            }

            settingAndroid = newArray;        
        }
    }

    public void Show()
    {
        // The iOS panel is hidden on every Show, whatever the platform.
        paneliOS.SetActive(false);

        // Greys out the purchase buttons first when the player is already premium.
        CheckPremium();

        // Collapses any fold-out left open from a previous visit before the screen is filled.
        InitSetting();

        textScore.text  = string.Format("{0}"   , MonoSingleton<GameInfo>.Instance.BestScore);
        textTrack.text  = string.Format("{0}"   , MonoSingleton<GameInfo>.Instance.BestTrack);
        // Toggles show the inverse of the stored flags, so a toggle that is on means vibration or
        // sound is off. This matches OnVibrate and OnSound, which store !isOn.
        vibrate.isOn    = (!MonoSingleton<GameInfo>.Instance.UseVibrate);
        sound.isOn      = (!MonoSingleton<GameInfo>.Instance.UseSound);

        // In this cohort the single shop button replaces the separate no-ads and buy-heart
        // buttons.
        if(VoodooSauce.GetPlayerCohort() == "ADD_SHOP")
        {
            btnShop.SetActive(true);
            btnNoAds.gameObject.SetActive(false);
            btnBuyHeart.SetActive(false);
        }
        else
        {
            btnShop.SetActive(false);
            btnNoAds.gameObject.SetActive(true);
            btnBuyHeart.SetActive(true);
        }

        UpdateGem();

        UpdateChallengeButton();

        // A new unlock in any of the three managers latches SKIN_NOTICE to 1. Nothing in this
        // class resets the key, so the badge stays on across later Show calls.
        if ( MonoSingleton<SkinManager>.Instance.HasNewUnlockSkin()
            + MonoSingleton<RoadManager>.Instance.HasNewUnlockSkin()
            + MonoSingleton<TailManager>.Instance.HasNewUnlockSkin()  > 0 )
        {
            PlayerPrefs.SetInt("SKIN_NOTICE", 1);
        }

        if( PlayerPrefs.GetInt("SKIN_NOTICE", 0 ) == 1 )
        {
            skinNotice.gameObject.SetActive(true);
        }
        else
        {
            skinNotice.gameObject.SetActive(false);
        }

        // Totals are summed across the skin, road and tail managers; for example, 5+3+2 unlocked
        // out of 20+10+10 shows 10 and 40.
        int unlockedCount   = MonoSingleton<SkinManager>.Instance.GetUnlockedCount()
                            + MonoSingleton<RoadManager>.Instance.GetUnlockedCount()
                            + MonoSingleton<TailManager>.Instance.GetUnlockedCount();
        int maxCount        = MonoSingleton<SkinManager>.Instance.GetMaxCount()
                            + MonoSingleton<RoadManager>.Instance.GetMaxCount() 
                            + MonoSingleton<TailManager>.Instance.GetMaxCount();
        textSkinUnlockCount.text   = string.Format("{0}", unlockedCount );
        textSkinMaxCount.text      = string.Format("{0}", maxCount );

        // Once the last race stage is cleared the label reads "Max" instead of the current track
        // number.
        if(MonoSingleton<RaceManager>.Instance.IsLastStageCleared() )
        {
            textRaceLevel.text = "Max";
        }
        else
        {
            textRaceLevel.text = string.Format("Track {0}", MonoSingleton<RaceManager>.Instance.curStageId);
        }

        // The race badge stays visible until at least one race has been played.
        if(MonoSingleton<GameInfo>.Instance.RacePlayCount > 0 )
        {
            raceNotice.SetActive(false);
        }
        else
        {
            raceNotice.SetActive(true);
        }

        // A pending request to open challenges is used only once. The static flag is cleared
        // before OnChallenges so later Show calls don't reopen it.
        if(GameController.bShowChallenge)
        {
            dcUtil.Log("GameController.bShowChallenge");
            GameController.bShowChallenge = false;
            OnChallenges();
        }

        // The new-skin check and the daily-skin check both run, and each may show its own popup.
        // The try-challenge popup is considered only when neither of them showed anything.
        bool isShowPopup = true;
        if(CheckNewSkin())
        {
            isShowPopup = false;
        }

        if(CheckDailySkin() )
        {
            isShowPopup = false;
        }

        if(isShowPopup)
        {
            CheckTryChallenges();
        }

        // Started last, so the panel appears after every popup above has been requested.
        StartCoroutine(RoutineShowTapToStart());
    }

    public void UpdateGem()
    {
        textStar.text   = string.Format("{0}"   , MonoSingleton<GameInfo>.Instance.Star);
    }

    public void UpdateChallengeButton()
    {
        textChallengeClearCount.text    = string.Format("{0}"   , MonoSingleton<GameLogic>.Instance.GetChallengeClearCount());
        textChallengeMaxCount.text      = string.Format("{0}"   , MonoSingleton<GameLogic>.Instance.GetChallengeTableCount());

        if(MonoSingleton<GameLogic>.Instance.HasNewChallenge())
        {
            challengeNotice.gameObject.SetActive(true);
        }
        else
        {
            challengeNotice.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Goes through the UI singleton's ready reference rather than this, so the panel shown belongs
    /// to whatever instance that reference holds.
    /// </summary>
    IEnumerator RoutineShowTapToStart()
    {
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<UI>.Instance.ready.ShowTapToStart();
    }

    public void ShowTapToStart()
    {
        panel.SetActive(true);
    }

    public void StartHandMove()
    {
        if(seqHandMove != null)
        {
            return;
        }

        Vector3 localPos = guideHand.rectTransform.localPosition;
        seqHandMove = DOTween.Sequence()
                        .Append(guideHand.rectTransform.DOLocalMoveX(localPos.x + guideLine.rectTransform.rect.width - guideHand.rectTransform.rect.width * 0.5f, 1.5f))
                        .Append(guideHand.rectTransform.DOLocalMoveX(localPos.x, 1.5f))
                        .SetLoops(-1);
    }

    /// <summary>
    /// Only ever disables; for non-premium players the buttons keep whatever interactable state
    /// they already had.
    /// </summary>
    public void CheckPremium()
    {
        if(VoodooSauce.IsPremium())
        {
            btnNoAds.interactable           = false;
            btnRestore.interactable         = false;
            btnNoAds_Android.interactable   = false;
            btnNoAdsInShop.interactable      = false;

            // Each child of the in-shop no-ads button is faded to half alpha at once (duration 0).
            // A child with an Image is faded through the Image, and only children without one are
            // checked for a Text.
            for(int i = 0; i < btnNoAdsInShop.transform.childCount; i ++)
            {
                Transform tf = btnNoAdsInShop.transform.GetChild(i);

                Image img = tf.GetComponent<Image>();
                if(img != null)
                {
                    img.DOFade(0.5f, 0);
                }
                else
                {
                    Text text = tf.GetComponent<Text>();
                    if(text != null)
                    {
                        text.DOFade(0.5f, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the inverse of the toggle: on means vibration disabled.
    /// </summary>
    public void OnVibrate(bool isOn)
    {
        MonoSingleton<GameInfo>.Instance.UseVibrate = !isOn;
    }

    /// <summary>
    /// Same inversion as vibration: a toggle that is on turns sound off.
    /// </summary>
    public void OnSound(bool isOn)
    {
        MonoSingleton<GameInfo>.Instance.UseSound = !isOn;
    }

    public void OnRestore()
    {
        VoodooSauce.RestorePurchases();
    }

    public void OnNoAds()
    {
        VoodooSauce.Purchase("com.evtator.colorroad.remove_ads");
    }

    public void OnRanking()
    {
        GameCenter.ShowLeaderboard();
    }

    public void OnBalls()
    {
        MonoSingleton<UI>.Instance.skin.Show();
    }

    public void OnChallenges()
    {
        MonoSingleton<UI>.Instance.challenge.Show();
    }

    public void OnShop()
    {
        MonoSingleton<UI>.Instance.shopPopup.ShowShop();
    }

    public void OnBuyGem1()
    {
        VoodooSauce.Purchase("com.evtator.colorroad.gem1");
    }

    public void OnBuyGem2()
    {
        VoodooSauce.Purchase("com.evtator.colorroad.gem2");
    }

    public void OnBuyGem3()
    {
        VoodooSauce.Purchase("com.evtator.colorroad.gem3");
    }

    /// <summary>
    /// A name that matches no gem pack adds nothing, but the counter still refreshes and the
    /// success notice still shows.
    /// </summary>
    public void OnSuccessBuyGem( string name )
    {
        if(name == "com.evtator.colorroad.gem1")
        {
            MonoSingleton<GameInfo>.Instance.Star += 100;
        }
        else if(name == "com.evtator.colorroad.gem2")
        {
            MonoSingleton<GameInfo>.Instance.Star += 330;
        }
        else if(name == "com.evtator.colorroad.gem3")
        {
            MonoSingleton<GameInfo>.Instance.Star += 600;
        }

        UpdateGem();

        MonoSingleton<UI>.Instance.noticePopup.Show("Success to purchase!", null, null);
    }

    void InitSetting()
    {
        // An open menu folds back first, which turns the button back and hides the privacy entry.
        if(isSettingOn)
            OnSetting();

        // Leaves the state closed even if the call above already flipped it.
        isSettingOn = false;

        GameObject[] arrSetting = settingAndroid;

        // Starts at 1 so the anchor at index 0 stays visible. The other items are hidden at once
        // rather than animated.
        for(int i = 1; i < arrSetting.Length; i++)
        {
            var setting = arrSetting[i];

            setting.SetActive(false);
        }
    }

    public void OnSetting()
    {
        GameObject[] arrSetting =   settingAndroid;

        if(isSettingOn == false)
        {
            isSettingOn = true;

            // Each item jumps to the anchor and then slides down 80 units times its index, over
            // 0.1 s times its index; item 2 ends 160 units lower after 0.2 s. DOKill stops a
            // running close tween, whose callback would otherwise hide the item after it
            // reappears.
            for(int i = 1; i < arrSetting.Length; i++)
            {
                var setting     = arrSetting[i];

                setting.SetActive(true);
                setting.transform.position = arrSetting[0].transform.position;

                setting.transform.DOKill();
                setting.transform.DOBlendableLocalMoveBy(Vector3.up * -80 * i, i * 0.1f);
            }

            // When GDPR applies, the privacy entry starts flat (Y scale 0) at anchor height, then
            // grows and drops 200 units over 0.1 s.
            if(VoodooSauce.IsGdprApplicable())
            {
                imgPrivacyPolicy.gameObject.SetActive(true);
                imgPrivacyPolicy.transform.localScale       = new Vector3(1, 0, 1);
                imgPrivacyPolicy.transform.localPosition    = new Vector3(imgPrivacyPolicy.transform.localPosition.x, arrSetting[0].transform.localPosition.y, 1);

                imgPrivacyPolicy.transform.DOScaleY(1, 0.1f);
                imgPrivacyPolicy.transform.DOBlendableLocalMoveBy(Vector3.up * -200, 0.1f);
            }
            else
            {
                imgPrivacyPolicy.gameObject.SetActive(false);
            }

            // Blendable rotation adds to any rotation still running, so quick repeated presses add
            // together: -90 to open, +90 to close.
            btnSetting.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, -90), 0.3f);
        }
        else
        {
            isSettingOn = false;

            for(int i = 1; i < arrSetting.Length; i++)
            {
                var setting = arrSetting[i];

                setting.transform.DOKill();
                // Each item slides back to the anchor and is hidden when its move completes. The
                // lambda captures that loop pass's own setting variable, so each callback hides
                // its own item.
                setting.transform.DOMove(arrSetting[0].transform.position, i * 0.1f)
                    .onComplete = () => 
                    {
                        setting.SetActive(false);
                    };
            }

            // Mirrors the opening step: collapse, move up 200 units, then hide the privacy entry
            // when the scale tween finishes.
            if(VoodooSauce.IsGdprApplicable())
            {
                imgPrivacyPolicy.transform.DOScaleY(0, 0.1f)
                    .onComplete = () =>
                    {
                        imgPrivacyPolicy.gameObject.SetActive(false);
                    };

                imgPrivacyPolicy.transform.DOBlendableLocalMoveBy(Vector3.up * 200, 0.1f);
            }

            btnSetting.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, 90), 0.3f);
        }
    }

    public void OnBuyHeart()
    {
        // The purchase starts only from the popup's callback, not when the button is pressed.
        MonoSingleton<UI>.Instance.buyHeartPopup.Show( () => 
        {
            VoodooSauce.Purchase("com.evtator.colorroad.buy_revive_life");
        });
    }

    public void OnRace(bool useFadeOut = true)
    {
        // Fades out and back in over 0.1 s each, passing PerformOnRace as the callback; false
        // calls it straight away.
        if(useFadeOut)
        {
            MonoSingleton<UI>.Instance.fade.OutIn(0.1f, 0.1f, PerformOnRace  );
        }
        else
        {
            PerformOnRace();
        }
    }

    public void OnPrivacyPolicy()
    {
        dcUtil.Log("OnPrivacyPolicy");
        VoodooSauce.ShowGDPRSettings( () => {dcUtil.Log("OnPrivacyPolicy - Show");} );
    }

    void PerformOnRace()
    {
        GameMode gameMode   = GameMode.RACE;
        // The stage info is fetched before StartMission. The ready screen is then deactivated and
        // the race intro is shown with the stage description.
        int stageId = MonoSingleton<RaceManager>.Instance.curStageId;

        ChallengeInfo challengeInfo    = MonoSingleton<GameLogic>.Instance.GetInfo( gameMode, stageId); 
        MonoSingleton<GameLogic>.Instance.StartMission(gameMode, stageId);
        MonoSingleton<UI>.Instance.ready.gameObject.SetActive(false);
        MonoSingleton<UI>.Instance.challengeReady.ShowRaceInfo( stageId, challengeInfo.GetDesc() );
    }

    public void ShowRatePopup()
    {
        // Shows at most once: it needs a nonzero play count, more than 15 games played and no Rate
        // flag. The flag is set before the popup opens, so a decline also counts.
        if (GameInfo.PlayCount == 0) return;
        if (MonoSingleton<GameInfo>.Instance.GetAchieveGameStat("PLAYGAMES") <= 15) return;
        if (PlayerPrefs.GetInt("Rate", 0) == 1) return;

        PlayerPrefs.SetInt("Rate", 1);
        MonoSingleton<UI>.Instance.ratePopup.Show("Enjoying Color Road?",
            () =>
            {
                Application.OpenURL("market://details?id=com.evtator.color_road");
            }, () =>
            {

            });
    }

    // 스킨 발견
    bool CheckNewSkin()
    {
        // The skin manager is checked first, and the road manager only when that returns no id
        // above 0. Both branches call ConfirmNewUnlockSkin on both managers, so a single popup
        // covers both.
        int lastS = 0;
        lastS = MonoSingleton<SkinManager>.Instance.GetNewUnlockSkinId();

        if (lastS > 0)
        {
            MonoSingleton<SkinManager>.Instance.ConfirmNewUnlockSkin();
            MonoSingleton<RoadManager>.Instance.ConfirmNewUnlockSkin();

            // For this cohort, until the skin screen has been visited, the test popup opens the
            // skin list. Otherwise the popup's callback sets ForceNoAds, returns to main and
            // equips the skin.
            if(VoodooSauce.GetPlayerCohort() == "FORCE_SEE_SKINS" && PlayerPrefs.GetInt("VISIT_SKIN", 0) == 0 )
            {
                SkinInfo ski    = MonoSingleton<SkinManager>.Instance.GetSkinInfo(lastS);
                MonoSingleton<UI>.Instance.skinAlarmPopupTest.ShowNewSkin(ski.icon, () =>
                {
                    OnBalls();
                });
            }
            else
            {
                SkinInfo ski    = MonoSingleton<SkinManager>.Instance.GetSkinInfo(lastS);
                MonoSingleton<UI>.Instance.skinAlarmPopup.ShowNewSkin(ski.icon, () =>
                {
                    MonoSingleton<GameInfo>.Instance.ForceNoAds = true;
                    MonoSingleton<GameController>.Instance.gamestateEnd.OnGoMain();
                    MonoSingleton<SkinManager>.Instance.SetSkin(lastS);
                });
            }

            return true;
        }
        else
        {
            lastS = MonoSingleton<RoadManager>.Instance.GetNewUnlockSkinId();

            if (lastS > 0)
            {
                MonoSingleton<SkinManager>.Instance.ConfirmNewUnlockSkin();
                MonoSingleton<RoadManager>.Instance.ConfirmNewUnlockSkin();
                
                RoadInfo info = MonoSingleton<RoadManager>.Instance.GetInfo(lastS);
                // The road popup's callback equips the newly found road.
                MonoSingleton<UI>.Instance.skinAlarmPopup.ShowNewSkin(info.icon, () => { MonoSingleton<RoadManager>.Instance.SetSkin(lastS);});
                return true;
            }
        }

        return false;
    }

    bool CheckDailySkin()
    {
        if (GameInfo.PlayCount == 0) return false;
        // Grants at most one reward per call, keyed to the play-day count. With 3 days played and
        // 1 stored, it shows day 3, stores 3 and unlocks hidden skin 3; day 2 is never granted on
        // its own. It stops once the stored value reaches 6 or more.
        int days = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat("PLAYDAYS");
        int gainDays = PlayerPrefs.GetInt("GAINED_DAILYSKIN", 0 );

        // 일별 보상 회수 제한
        if( gainDays >= 6 )
        {
            return false;
        }

        if (days <= gainDays ) return false;
        MonoSingleton<UI>.Instance.dailyHiddenSkinPopup.Show(days);
        PlayerPrefs.SetInt("GAINED_DAILYSKIN", days);
        MonoSingleton<SkinManager>.Instance.UnlockHiddenSkin(days);

        return true;
    }

    void CheckTryChallenges()
    {
        // 코호트에 설정된 조건 확인
        if( VoodooSauce.GetPlayerCohort() != "FORCE_SEE_CHALLENGE" ) return;
        // Fires only after at least 3 tries, and resets the counter to 0 before showing the popup.
        if (GameInfo.TryChallengeCounter < 3) return;

        GameInfo.TryChallengeCounter = 0;
        MonoSingleton<UI>.Instance.tryChallengePopup.ShowPopup();
    }
}

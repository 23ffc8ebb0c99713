/*
 * Game state for the end of a run. Begin runs on failure: endless mode records bests, shows the
 * end screen, and logs and reports the score, while every other mode hands the failure to its mode
 * manager. From there the player either revives, by rewarded video or a bought life, and returns
 * to the in-game state through base.End. Otherwise they leave through End, which tears down the
 * run, may show an interstitial and reloads the active scene. Revive-life purchases finish later,
 * when IAPPurchase calls OnBuyReviveLifeSuccess.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStateEnd : GameState
{
    public override void Begin()
    {
        // GameInfo.ShowBanner is a shared flag, so the banner is requested only on the first pass
        // through here or through End.
        if (!GameInfo.ShowBanner)
        {
            GameInfo.ShowBanner = true;
            VoodooSauce.ShowBanner();
        }

        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            MonoSingleton<GameInfo>.Instance.UpdateBestScore();
            MonoSingleton<GameInfo>.Instance.UpdateBestTrack();

            MonoSingleton<UI>.Instance.end.Show();

            // Track is logged here and later added to Star in End.
            GameInfo.LogEventRoadScore(Player.Instance.Track);
            GameInfo.LogEventGetPoint((int) MonoSingleton<GameInfo>.Instance.Score);

            GameCenter.ReportScore((int) MonoSingleton<GameInfo>.Instance.Score);
        }
        else if (GameLogic.gameMode == GameMode.CLASSIC)
        {
            MonoSingleton<ClassicManager>.Instance.OnFail();
        }
        else if (GameLogic.gameMode == GameMode.SPEED)
        {
            MonoSingleton<SpeedManager>.Instance.OnFail();
        }
        else if (GameLogic.gameMode == GameMode.RACE)
        {
            MonoSingleton<RaceManager>.Instance.OnFail();
        }
        else if (GameLogic.gameMode == GameMode.WORD)
        {
            MonoSingleton<WordManager>.Instance.OnFail();
        }
        else if (GameLogic.gameMode == GameMode.TWOTRACK)
        {
            MonoSingleton<TwoTrackManager>.Instance.OnFail();
        }
    }

    /// <summary>
    /// Restarts by reloading the active scene rather than calling base.End. bBeginImmediately is a
    /// static set by the callers, so it survives the reload.
    /// </summary>
    public override void End()
    {
        if (!GameInfo.ShowBanner)
        {
            GameInfo.ShowBanner = true;
            VoodooSauce.ShowBanner();
        }

        VoodooSauce.OnGameFinished((int)MonoSingleton<GameInfo>.Instance.Score);

        MonoSingleton<StageManager>.Instance.Init();
        MonoSingleton<UI>.Instance.ingame.minimap.OnDestroy();

        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            // Endless runs add the run's Track to Star before the scene is reset.
            MonoSingleton<GameInfo>.Instance.Star += Player.Instance.Track;
            MonoSingleton<UI>.Instance.end.gameObject.SetActive(false);
        }
        else if (GameLogic.gameMode == GameMode.RACE)
        {
            MonoSingleton<UI>.Instance.challengeFail.gameObject.SetActive(false);
            MonoSingleton<RaceManager>.Instance.ClearAIList();
        }
        else
            MonoSingleton<UI>.Instance.challengeFail.gameObject.SetActive(false);

        // DOTween.Clear kills every running tween. It must come before the delayed reload
        // sequences below are created, or they would be wiped too.
        MonoSingleton<ObjectManager>.Instance.HideAll();
        DOTween.Clear(false);

        bool showAd = true;

        // ForceNoAds is a one-shot flag: it skips a single interstitial and is cleared at once.
        if (MonoSingleton<GameInfo>.Instance.ForceNoAds)
        {
            showAd = false;
            MonoSingleton<GameInfo>.Instance.ForceNoAds = false;
        }

        if (showAd)
        {
            // 광고 보여지기전에 표시해준다
            MonoSingleton<UI>.Instance.fade.Out(0);

            dcUtil.Log("On VoodooSauce.ShowInterstitial Begin");
            // The scene reloads only from the ad's completion callback. Non-endless modes wait a
            // further 0.5s before reloading.
            VoodooSauce.ShowInterstitial(() =>
            {
                dcUtil.Log("On VoodooSauce.ShowInterstitial Complete");

                if (GameLogic.gameMode == GameMode.ENDLESS)
                {
                    dcUtil.Log("SceneManager.LoadScene - GameMode.ENDLESS");
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                }
                else
                {
                    // Tween intervals run on scaled time, so this delay only elapses while
                    // Time.timeScale is above zero.
                    DOTween.Sequence()
                        .AppendInterval(0.5f)
                        .AppendCallback(() =>
                        {
                            dcUtil.Log("SceneManager.LoadScene - GameMode.OTHER");
                            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                        });
                }
            });
        }
        else
        {
            // Without an ad, the fade is shown directly before reloading.
            MonoSingleton<UI>.Instance.fade.Show();

            if (GameLogic.gameMode == GameMode.ENDLESS)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
            else
            {
                DOTween.Sequence()
                    .AppendInterval(0.5f)
                    .AppendCallback(() => { SceneManager.LoadScene(SceneManager.GetActiveScene().name); });
            }
        }
    }

    /// <summary>
    /// Restart: the flag is set before End so that it survives the scene reload.
    /// </summary>
    public void OnTryAgain()
    {
        GameController.bBeginImmediately = true;
        End();
    }

    /// <summary>
    /// Return to the ready screen: the flag is cleared, then End reloads the scene.
    /// </summary>
    public void OnGoMain()
    {
        GameController.bBeginImmediately = false;
        nextState = MonoSingleton<GameController>.Instance.gamestateReady;
        End();
    }

    /// <summary>
    /// If no rewarded video is available, or the video is not watched to completion, the run ends
    /// and returns to the ready screen.
    /// </summary>
    public void OnRevive()
    {
        if (VoodooSauce.IsRewardedVideoAvailable())
        {
            VoodooSauce.ShowRewardedVideo(isComplete =>
            {
                if (isComplete)
                    OnVideoComplete();
                else
                    OnGoMain();

            });
        }
        else
            OnGoMain();
    }

    private void OnVideoComplete()
    {
        Revive();
    }

    /// <summary>
    /// Shared by the video and life paths. It counts the revive, hides the failure UI, lets the
    /// mode manager resume and revives the player. It then hands control to the in-game state
    /// through base.End, skipping this class's teardown.
    /// </summary>
    private void Revive()
    {
        // 부활횟수 
        MonoSingleton<GameInfo>.Instance.IncreaseGameStat("USEREVIVE", 1);
        
        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            MonoSingleton<UI>.Instance.end.gameObject.SetActive(false);
            GameInfo.LogEventRevive();
            GameInfo.LogEventRevive(Player.Instance.Track);
        }
        else if (GameLogic.gameMode == GameMode.CLASSIC)
        {
            MonoSingleton<UI>.Instance.challengeFail.gameObject.SetActive(false);

            MonoSingleton<ClassicManager>.Instance.OnRevive();
        }
        else if (GameLogic.gameMode == GameMode.SPEED)
        {
            MonoSingleton<UI>.Instance.challengeFail.gameObject.SetActive(false);

            MonoSingleton<SpeedManager>.Instance.OnRevive();
        }
        else if (GameLogic.gameMode == GameMode.RACE)
        {
            MonoSingleton<UI>.Instance.challengeFail.gameObject.SetActive(false);

            MonoSingleton<RaceManager>.Instance.OnRevive();
        }
        else if (GameLogic.gameMode == GameMode.WORD)
        {
            MonoSingleton<UI>.Instance.challengeFail.gameObject.SetActive(false);

            MonoSingleton<WordManager>.Instance.OnRevive();
        }
        else if (GameLogic.gameMode == GameMode.TWOTRACK)
        {
            MonoSingleton<UI>.Instance.challengeFail.gameObject.SetActive(false);

            MonoSingleton<TwoTrackManager>.Instance.OnRevive();
        }

        Player.Instance.Revive();

        nextState = MonoSingleton<GameController>.Instance.gamestateInGame;
        base.End();
    }

    public void OnBuyReviveLife()
    {
        // Only starts the store purchase; the lives are granted later through
        // IAPPurchase.OnPurchaseComplete.
        VoodooSauce.Purchase(IAPPurchase.productId2);
    }

    public void OnBuyReviveLifeSuccess()
    {
        // Each purchase adds 10 lives, and whichever screen is showing is refreshed with the new
        // count.
        MonoSingleton<GameInfo>.Instance.ReviveLife += 10;

        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            MonoSingleton<UI>.Instance.end.ShowReviveLife();
        }
        else
            MonoSingleton<UI>.Instance.challengeFail.ShowReviveLife();

        MonoSingleton<UI>.Instance.noticePopup.Show("Success to purchase!");
    }

    /// <summary>
    /// Each revive spends one life. At zero, a notice is shown and nothing else changes.
    /// </summary>
    public void OnReviveByLife()
    {
        if (MonoSingleton<GameInfo>.Instance.ReviveLife > 0)
        {
            MonoSingleton<GameInfo>.Instance.ReviveLife--;

            Revive();
        }
        else
            MonoSingleton<UI>.Instance.noticePopup.Show("Not Enough Life");
    }
}

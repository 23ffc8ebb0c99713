/*
 * Shows the fail screen for challenge and race modes: the panel slides down into view and, if a
 * revive is offered, a radial countdown starts once the slide ends. Show decides whether to offer
 * a revive and stores the result in isAvailableRewardAds, which the tween callback reads later.
 * ShowRace always sets that flag off and fills in the rank and the race description.
 * ShowReviveLife chooses between the "revive with a life" group and the "buy a life" group.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengeFail: MonoBehaviour
{
    public Image panel;
    public ActionRadial reviveTimer;
    public Button btnRevive;
    public Text textFail;
    public Text textPlusSec;

    public Text textRaceRank;
    public Text textRaceRankTh;
    public Text textRaceSubject;

    public GameObject panelRevive;
    public Text textCurrentReviveLife;
    public GameObject buyReviveLife;
    public GameObject reviveByLife;

    /// <summary>
    /// Written by Show or ShowRace and read only in the slide-in callback, so its value when the
    /// tween finishes decides whether the countdown starts.
    /// </summary>
    private bool isAvailableRewardAds = true;

    public void Show()
    {
        gameObject.SetActive(true);

        // A revive is offered only if none was used yet this run and a rewarded video is ready;
        // otherwise the whole revive group is hidden.
        if (Player.Instance.UsedContinue || VoodooSauce.IsRewardedVideoAvailable()== false)
        {
            isAvailableRewardAds = false;
            panelRevive.SetActive(false);
        }
        else
        {
            isAvailableRewardAds = true;
            ShowReviveLife();
        }

        // Moves the panel up 1136 world units so the local-Y tweens below bring it down into its
        // resting place.
        panel.transform.Translate(0, 1136, 0, Space.World);

        Sequence seq = DOTween.Sequence();
        // Drops to local Y -10 over 0.5s and then settles to 0 over 0.1s, a small overshoot,
        // before the callback runs.
        seq.Append(panel.transform.DOLocalMoveY(-10, 0.5f)).Append(panel.transform.DOLocalMoveY(0, 0.1f))
            .AppendCallback(() =>
            {
                if (isAvailableRewardAds)
                {
                    // When the countdown completes, the revive button is disabled, so the offer
                    // runs out with the timer.
                    reviveTimer.Begin(() => { btnRevive.interactable = false; });
                }
            });
    }

    public void ShowRace()
    {
        gameObject.SetActive(true);

        // Race results never offer a revive here, so the timer below does not start.
        isAvailableRewardAds = false;
        panelRevive.gameObject.SetActive(false);

        textRaceRank.gameObject.SetActive(true);
        textRaceRankTh.gameObject.SetActive(true);
        textRaceSubject.gameObject.SetActive(true);

        // The rank number and its ordinal suffix are separate Text fields, and the suffix comes
        // from the current race info.
        textRaceRank.text = $"{Player.Instance.Rank}";
        textRaceRankTh.text = RaceManager.Instance.curInfo.GetThString(Player.Instance.Rank);
        textRaceSubject.text = RaceManager.Instance.curInfo.GetDesc() + "!";

        textFail.color = Color.black;

        panel.transform.Translate(0, 1136, 0, Space.World);

        Sequence seq = DOTween.Sequence();
        seq.Append(panel.transform.DOLocalMoveY(-10, 0.5f)).Append(panel.transform.DOLocalMoveY(0, 0.1f))
            .AppendCallback(() =>
            {
                if (isAvailableRewardAds)
                {
                    reviveTimer.Begin(() => { btnRevive.interactable = false; });
                }
            });
    }

    /// <summary>
    /// With one or more lives it shows the count and the spend-a-life option; at zero or below it
    /// shows only the buy option.
    /// </summary>
    public void ShowReviveLife()
    {
        if (GameInfo.Instance.ReviveLife > 0)
        {
            buyReviveLife.SetActive(false);
            reviveByLife.SetActive(true);
            textCurrentReviveLife.text = $"{GameInfo.Instance.ReviveLife}";
        }
        else
        {
            buyReviveLife.SetActive(true);
            reviveByLife.SetActive(false);
        }
    }
}

/*
 * Results screen at the end of a run. It shows the score, the best score, the road reached and the
 * star total, and pops in "new best" badges. The panel then slides in, and one star flies into the
 * counter for each newly reached track. The revive offer is set up as on the fail screen. The
 * slide-in callback calls ShowIncreaseStar and starts the revive countdown. star and
 * gainedStarCount persist across Show calls on the same instance, so a later Show animates only
 * the tracks gained since the previous one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIEnd : MonoBehaviour
{
    public Image panel;
    public Image newBest;
    public Text score;
    public Text bestScore;
    public Text track;
    public Image newBestTrack;
    public Text textStar;

    public Image starPrefab;
    public Image imageStar;

    /// <summary>
    /// Star count shown on screen. It is read from GameInfo only while it is zero, and after that
    /// only the flying-star animation raises it.
    /// </summary>
    private int star = 0;
    /// <summary>
    /// Track value already turned into flying stars, so only tracks beyond it are animated.
    /// </summary>
    private int gainedStarCount = 0;

    public GameObject bestParticle;
    public GameObject trackParticle;

    public ActionRadial reviveTimer;
    public Button btnRevive;

    public GameObject panelRevive;
    public Text textCurrentReviveLife;
    public GameObject buyReviveLife;
    public GameObject reviveByLife;

    private bool isAvailableRewardAds = true;

    public void Show()
    {
        gameObject.SetActive(true);

        if (Player.Instance.UsedContinue || VoodooSauce.IsRewardedVideoAvailable() == false)
        {
            isAvailableRewardAds = false;
            panelRevive.SetActive(false);
        }
        else
        {
            isAvailableRewardAds = true;
            ShowReviveLife();
        }

        // Seeding only at zero keeps the count built up by earlier animations when Show runs
        // again. If GameInfo.Star is itself 0, it is re-read on each call.
        if (star == 0)
        {
            star = GameInfo.Instance.Star;
        }

        textStar.text = $"{star}";

        // Casting to int drops any fractional part of the score.
        score.text = $"{(int)GameInfo.Instance.Score}";
        bestScore.text = $"BEST : {GameInfo.Instance.BestScore}";

        if (GameInfo.Instance.NewBest)
        {
            newBest.gameObject.SetActive(true);
            newBest.transform.localScale = Vector3.zero;
            // The best-score line is hidden while the new-best badge is shown.
            bestScore.gameObject.SetActive(false);

            Sequence seq = DOTween.Sequence();
            // After 0.7s the badge grows from 0 to 1.1 over 0.2s, then snaps to 0.9 and then 1 for
            // a quick pop. The track badge below uses the same pattern, starting 0.2s later.
            seq.AppendInterval(0.7f).Append(newBest.transform.DOScale(1.1f, 0.2f)).Append(newBest.transform.DOScale(0.9f, 0.01f)).Append(newBest.transform.DOScale(1f, 0.01f));
        }
        else
        {
            newBest.gameObject.SetActive(false);
        }

        track.text = $"ROAD {Player.Instance.Track}";

        if (GameInfo.Instance.NewBestTrack)
        {
            newBestTrack.gameObject.SetActive(true);
            newBestTrack.transform.localScale = Vector3.zero;

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.9f).Append(newBestTrack.transform.DOScale(1.1f, 0.2f)).Append(newBestTrack.transform.DOScale(0.9f, 0.01f)).Append(newBestTrack.transform.DOScale(1f, 0.01f));
        }
        else
        {
            newBestTrack.gameObject.SetActive(false);
        }

        panel.transform.Translate(0, 1136, 0, Space.World);

        Sequence seq2 = DOTween.Sequence();
        seq2.Append(panel.transform.DOLocalMoveY(-10, 0.5f)).Append(panel.transform.DOLocalMoveY(0, 0.1f))
            .AppendCallback(()=> {
                ShowIncreaseStar();

                if (isAvailableRewardAds)
                {
                    reviveTimer.Begin(() => { btnRevive.interactable = false; });
                }
            });
    }

    public void ShowIncreaseStar()
    {
        // Example: gainedStarCount 3 and Track 5 give diff 2, so stars spawn at 0s and 0.2s. If
        // Track has not grown, diff is 0 or negative and the loop spawns nothing.
        int diff = Player.Instance.Track - gainedStarCount;
        gainedStarCount = Player.Instance.Track;

        for (int i = 0; i < diff; ++i)
        {
            Sequence seq = DOTween.Sequence();

            seq.AppendInterval(i * 0.2f).AppendCallback(()=> {

                // Each star spawns under the panel at the road text's position. It pops to 1.2 and
                // back, then flies to the star icon in 0.5s.
                Image movingStar = Instantiate(starPrefab, panel.transform);

                movingStar.transform.SetPositionAndRotation(track.transform.position, Quaternion.identity);

                Sequence seq2 = DOTween.Sequence();
                seq2.Append(movingStar.transform.DOScale(1.2f, 0.15f)).Append(movingStar.transform.DOScale(1, 0.05f)).Append(movingStar.transform.DOMove(imageStar.transform.position, 0.5f)).AppendCallback(()=> {
                    // The counter goes up only when a star lands, so it climbs by one for each
                    // arrival, not all at once.
                    star++;
                    textStar.text = $"{star}";
                    movingStar.DOFade(0, 0.1f);
                });
            });
        }
    }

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

using UnityEngine;

/// <summary>
/// A colour ball on the road, tagged Red, Green or Yellow. The player's sphere takes a ball of its
/// own colour and dies on any other.
/// </summary>
public class Ball : MonoBehaviour
{
    private bool taken;

    /// <summary>
    /// Map calls this again when it places a pooled copy.
    /// </summary>
    public void Start()
    {
        taken = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != Player.Instance.sphere)
            return;

        if (!MonoSingleton<GameController>.Instance.IsPlaying())
            return;

        if (!Player.Instance.IsLive)
            return;

        if (taken)
            return;

        if (Player.Instance.sphere.CompareTag(tag))
        {
            taken = true;

            // Race counts rank and word counts letters, so only the BALL score type gains points.
            if (Player.Instance.scoreType == Player.ScoreType.BALL)
            {
                int point = Player.Instance.BallScore;
                MonoSingleton<GameInfo>.Instance.IncreaseScore(point);
                Player.Instance.ShowGainPoint(point, gameObject);
            }

            Player.Instance.IncreaseCombo();
            Player.Instance.ShowAwesome();
            Player.Instance.ShowBallSplash(gameObject);
            Player.Instance.ShowGainBallFx();

            dcUtil.PlaySound(Player.Instance.soundBall);
            dcUtil.Vibrate(VibrateLevel.Medium);

            MonoSingleton<ObjectManager>.Instance.PushObject(name, gameObject);
        }
        else if (!Player.Instance.IsInvincible)
        {
            MonoSingleton<GameLogic>.Instance.Dead(true);
        }
    }
}

/*
 * Bounces any player entering this trigger during play: it makes the player jump, recolors them by
 * this object's tag and plays the gain effect. For the local player only, it also adds score under
 * jump scoring and plays vibration and sound.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        dcUtil.Log("JumpBox.OnTriggerEnter");
        if (!GameController.Instance.IsPlaying())
            return;

        var player = GameController.Instance.FindPlayer(other.gameObject);
        if (player == null) return;
        // A player that is already jumping gets no second bounce.
        if (player.IsJumping) return;
        
        var isMe = player == Player.Instance;

        if(Player.Instance.scoreType == Player.ScoreType.JUMP && isMe)
        {
            var point = Player.Instance.BallScore;
            GameInfo.Instance.IncreaseScore(point);
            Player.Instance.ShowGainPoint(point, gameObject);
            UI.Instance.ingame.ShowPointAnimation();
        }
        
        player.Jump();

        player.ChangeColor(tag);
        player.ShowGainBallFx();

        if (isMe)
        {
            dcUtil.Vibrate(VibrateLevel.Medium);
            dcUtil.PlaySound(Player.Instance.soundJump);
        }
    }
}

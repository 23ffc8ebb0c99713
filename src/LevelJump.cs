/*
 * Trigger at the end of a level, active only while playing. A player who is not already jumping
 * gets one more stage generated and has auto-follow turned off. Its spline follower is switched to
 * the next map, then it performs a stage jump and levels up. The local player also feels a
 * vibration.
 */
using UnityEngine;

public class LevelJump : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        dcUtil.Log("LevelJump.OnTriggerEnter");
        if (!MonoSingleton<GameController>.Instance.IsPlaying())
            return;

        var player = MonoSingleton<GameController>.Instance.FindPlayer(other.gameObject);
        if (player == null)
            return;

        // Ignoring players already jumping keeps one jump from being triggered again while the
        // player is still inside the trigger.
        if (player.IsJumping)
            return;

        dcUtil.Log("spline.onEndReached");
        MonoSingleton<StageManager>.Instance.Generate(1, 0.5f);
        player.spline.autoFollow = false;
        player.spline.computer = MonoSingleton<StageManager>.Instance.GetNextMap();
        player.StageJump();
        player.LevelUp();

        var isPlayer = player == Player.Instance;
        if (isPlayer)
        {
            dcUtil.Vibrate(VibrateLevel.Medium);
        }
    }
}

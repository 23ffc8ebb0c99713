/*
 * Trigger pad that speeds up a live player on contact. Camera zoom, vibration and sound play only
 * for the local player.
 */
using UnityEngine;

public class Dash : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        var player = MonoSingleton<GameController>.Instance.FindPlayer(other.gameObject);
        if (player == null)
            return;

        if (!player.IsLive)
            return;

        // Only the player's sphere collider counts, so the player's other colliders don't trigger
        // a boost.
        if (other.name.CompareTo("PlayerSphere") != 0)
            return;

        // DashCoolTime is reset to 0 below, so this check rejects further boosts until the value
        // is raised to at least 0.1 again.
        if (player.DashCoolTime < 0.1f)
            return;

        var isPlayer = player == Player.Instance;

        player.SpeedUp();
        player.DashCoolTime = 0;
        player.ShowSpeedUpFx();

        if (isPlayer)
        {
            player.FxZoomOutIn();
            dcUtil.Vibrate(VibrateLevel.Medium);
            dcUtil.PlaySound(Player.Instance.soundDash);
        }
    }
}

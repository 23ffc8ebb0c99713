/*
 * Cancels the combo and shows a miss when the player's sphere leaves this trigger while alive and
 * not invincible.
 */
using UnityEngine;

public class MissChecker : MonoBehaviour
{
    private void OnTriggerExit(Collider other)
    {
        if (!Player.Instance.IsLive) return;
        if (Player.Instance.IsInvincible) return;
        
        if (other.name.CompareTo("PlayerSphere") != 0) return;

        if (Player.Instance.CancelCombo())
        {
            UI.Instance.ingame.ShowMiss();
        }
    }

}

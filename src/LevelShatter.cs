/*
 * While playing, any collider that enters swaps this object for its broken version and hides it,
 * with a medium vibration. The collider is not checked against players.
 */
using UnityEngine;

public class LevelShatter : MonoBehaviour
{
    public GameObject brokenObj;

    void OnTriggerEnter(Collider other)
    {
        dcUtil.Log("OnTriggerEnter");

        if (!MonoSingleton<GameController>.Instance.IsPlaying())
            return;

        dcUtil.Vibrate(VibrateLevel.Medium);
        brokenObj.SetActive(true);
        gameObject.SetActive(false);
    }
}

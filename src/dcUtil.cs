using UnityEngine;

/// <summary>
/// Small shared helpers. Sound and vibration follow the player's settings in GameInfo.
/// </summary>
public static class dcUtil
{
    public static void Log(object msg)
    {
        Debug.Log(msg);
    }

    public static void PlaySound(AudioSource sound)
    {
        if (MonoSingleton<GameInfo>.Instance.UseSound)
            sound.Play();
    }

    public static void Vibrate(VibrateLevel level)
    {
        // The device offers a single strength, so the level is not told apart.
        if (MonoSingleton<GameInfo>.Instance.UseVibrate)
            Handheld.Vibrate();
    }
}

/// <summary>
/// Vibration strength passed to dcUtil.Vibrate, which ignores the value.
/// </summary>
public enum VibrateLevel
{
    Medium,
}

using UnityEngine;

/// <summary>
/// Camera effect on the main camera: ScaleAmount blends the picture from colour (0) to grey (1).
/// </summary>
public class GrayScale : MonoBehaviour
{
    public float ScaleAmount;
}

using UnityEngine;

/// <summary>
/// A tail prefab entry. TailManager instantiates the chosen one and Player copies its tail under
/// the ball.
/// </summary>
public class TailInfo : MonoBehaviour
{
    public Sprite icon;

    public GameObject tail;
}

/*
 * Bobs the arrow up one unit and back, 0.5s each way, forever. Blendable moves let this combine
 * with other position tweens on the same transform.
 */
using UnityEngine;
using DG.Tweening;
public class GuideArrow : MonoBehaviour
{
    public GuideArrow()
    {
    }
    public void Start()
    {
        DOTween.Sequence()
            .Append(base.transform.DOBlendableLocalMoveBy(new Vector3(0, 1, 0), 0.5f))
            .Append(base.transform.DOBlendableLocalMoveBy(new Vector3(0, -1, 0), 0.5f))
            .SetLoops(-1);
    }
}

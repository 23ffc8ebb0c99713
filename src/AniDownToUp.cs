using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Floating word effect: child 0 (the Text) rises, fades and the object goes away. It starts in
/// Start, so a caller may place the object right after Instantiate.
/// </summary>
public class AniDownToUp : MonoBehaviour
{
    public float distance = 100f;
    public float duration = 0.6f;

    void Start()
    {
        Transform child = transform.GetChild(0);

        DOTween.Sequence()
            .Append(child.DOLocalMoveY(child.localPosition.y + distance, duration))
            .Append(child.GetComponent<Text>().DOFade(0f, 0.2f))
            .AppendCallback(() => { Destroy(gameObject); });
    }
}

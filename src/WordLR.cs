using UnityEngine;
using DG.Tweening;

/// <summary>
/// A letter that sweeps from side to side across the road, as BallLR does with a ball. Only the
/// pooled copy runs (through CopyObject), so a map's node holding the settings shows nothing itself.
/// </summary>
public class WordLR : MonoBehaviour
{
    public string character;
    public WordObject wordPrefab;

    public float widthPosition;

    public BallLR.BallDirection dir = BallLR.BallDirection.RIGHT;
    protected float MoveWidth = 1.8f;
    public float moveDuration = 0.5f;

    [HideInInspector]
    public WordObject word;

    protected Sequence seq;

    void Init()
    {
        if (word != null)
            Destroy(word.gameObject);

        word = Instantiate(wordPrefab, transform);
        word.SetCharacter(character);

        if (MonoSingleton<GameLogic>.Instance != null)
        {
            MoveWidth = MonoSingleton<GameLogic>.Instance.GetRoadWidth();
        }
        word.transform.Translate(widthPosition * MoveWidth, 0, 0);
        SetMove();
    }

    protected void SetMove()
    {
        if (moveDuration == 0)
            return;
        float width = MoveWidth;
        if (dir == BallLR.BallDirection.LEFT)
        {
            width = -width;
            dir = BallLR.BallDirection.RIGHT;
        }
        else
        {
            dir = BallLR.BallDirection.LEFT;
        }

        float duration = Mathf.Abs(width - word.transform.localPosition.x) / MoveWidth * moveDuration;

        if (seq != null)
        {
            seq.Kill(false);
            seq = null;
        }
        // A taken letter is hidden, which ends its sweep.
        seq = DOTween.Sequence()
            .Append(word.transform.DOLocalMoveX(width, duration).SetEase(Ease.Unset))
            .AppendCallback(() =>
            {
                if (word.gameObject.activeSelf)
                    SetMove();
            });
    }

    public void CopyObject(WordLR src)
    {
        character = src.character;
        dir = src.dir;
        widthPosition = src.widthPosition;
        moveDuration = src.moveDuration;

        Init();
    }
}

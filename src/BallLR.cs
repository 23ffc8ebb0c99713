/*
 * Spawns a colored ball under this object and slides it back and forth along local X between
 * -MoveWidth and +MoveWidth. Start builds the ball and sets its starting offset, then SetMove
 * chains one DOTween move per leg, and each leg's callback starts the next leg. dir holds the
 * direction of the upcoming leg and flips on every call. CopyObject lets a pooled instance take
 * another instance's settings and rebuild itself.
 */
using UnityEngine;
using DG.Tweening;

public class BallLR : MonoBehaviour
{
    public enum BallColor
    {
        RED,
        GREEN,
        YELLOW
    };

    public enum BallDirection
    {
        LEFT,
        RIGHT
    };

    public BallColor color;
    public GameObject ballRed;
    public GameObject ballGreen;
    public GameObject ballYellow;

    public float widthPosition;

    public BallDirection dir = BallDirection.RIGHT;
    protected float MoveWidth = 1.8f;
    public float moveDuration = 0.5f;

    [HideInInspector]
    public GameObject ball;

    protected Sequence seq;

    /// <summary>
    /// Any earlier ball is destroyed first, so a reused instance never keeps a second ball or
    /// stacks the widthPosition offset.
    /// </summary>
    void Start()
    {
        if (ball != null)
            Destroy(ball);

        switch (color)
        {
            case BallColor.RED:
                ball = Instantiate(ballRed, transform);
                break;
            case BallColor.GREEN:
                ball = Instantiate(ballGreen, transform);
                break;
            case BallColor.YELLOW:
                ball = Instantiate(ballYellow, transform);
                break;
        }

        if (MonoSingleton<GameLogic>.Instance != null)
        {
            MoveWidth = MonoSingleton<GameLogic>.Instance.GetRoadWidth();
        }
        // The offset is measured in road widths: a widthPosition of 0.5 with MoveWidth 1.8 starts
        // the ball 0.9 to the right.
        ball.transform.Translate(widthPosition * MoveWidth, 0, 0);
        SetMove();
    }

    protected void SetMove()
    {
        // A zero duration leaves the ball standing still.
        if (moveDuration == 0)
            return;
        float width = MoveWidth;
        if (dir == BallDirection.LEFT)
        {
            width = -width;
            dir = BallDirection.RIGHT;
        }
        else
        {
            dir = BallDirection.LEFT;
        }

        // Time scales with the distance left, so speed stays constant. With MoveWidth 1.8 and
        // moveDuration 0.5, moving from x 0 to 1.8 takes 0.5s, and a full crossing from -1.8 takes
        // 1.0s.
        float duration = Mathf.Abs(width - ball.transform.localPosition.x) / MoveWidth * moveDuration;

        // The old chain is killed without completing, so its callback cannot start a second loop.
        if (seq != null)
        {
            seq.Kill(false);
            seq = null;
        }
        seq = DOTween.Sequence()
            .Append(ball.transform.DOLocalMoveX(width, duration).SetEase(Ease.Unset))
            .AppendCallback(() =>
            {
                // The loop stops once the ball is inactive.
                if (ball.activeSelf)
                    SetMove();
            });
    }

    /// <summary>
    /// Copies the template's settings but not its ball, then reruns Start to rebuild.
    /// </summary>
    public void CopyObject(BallLR src)
    {
        color = src.color;
        dir = src.dir;
        widthPosition = src.widthPosition;
        moveDuration = src.moveDuration;

        Start();
    }
}

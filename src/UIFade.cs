/*
 * Full-screen overlay with a loading text. Fading it to opaque covers the screen (Show, Out), and
 * fading it to clear reveals the screen (In). Show() sets both alphas to 1 at once, while
 * Show(duration) and Out tween them to opaque. In tweens to clear and deactivates the object when
 * the panel's tween completes. OutIn covers, runs the callback, holds, then uncovers, with the
 * text tweened in a parallel sequence of matching timing.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIFade : MonoBehaviour
{
    public Image panel;
    public Image loadingImage;
    public Text loadingText;

    public void Show()
    {
        gameObject.SetActive(true);
        Color color = panel.color;
        color.a = 1;
        panel.color = color;

        color = loadingText.color;
        color.a = 1;
        loadingText.color = color;
    }

    public void Show(float duration)
    {
        gameObject.SetActive(true);

        panel.DOFade(1, duration);
        loadingText.DOFade(1, duration);
    }

    public void Out(float duration)
    {
        gameObject.SetActive(true);
        panel.DOFade(1, duration);
        loadingText.DOFade(1, duration);
    }

    public void In(float duration)
    {
        gameObject.SetActive(true);
        // Deactivation hangs on the panel's tween only. The text fade uses the same duration, so
        // both end together.
        panel.DOFade(0, duration).onComplete = () =>
        {
            gameObject.SetActive(false);
        };
        loadingText.DOFade(0, duration);
    }

    /// <summary>
    /// Example: duration 0.3 and delay 1 make it opaque at 0.3s and run the callback there, while
    /// the screen is fully covered. It is clear again at 1.6s, and the object is then deactivated.
    /// </summary>
    public void OutIn(float duration, float delay, Action callback = null)
    {
        gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Append(panel.DOFade(1, duration)).AppendCallback(()=> 
        {
            if (callback != null)
            {
                callback();
            }
        })
            .AppendInterval(delay).Append(panel.DOFade(0, duration)).AppendCallback(()=> { gameObject.SetActive(false); });

        seq = DOTween.Sequence();
        // A separate sequence with the same timings runs alongside the first, so the text fades in
        // step with the panel.
        seq.Append(loadingText.DOFade(1, duration)).AppendInterval(delay).Append(loadingText.DOFade(0, duration));
    }
}

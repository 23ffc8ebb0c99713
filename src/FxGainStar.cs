using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Short-lived text over a world point: gained points and praise float up, a word letter flies to
/// its slot in the word panel. The object destroys itself when done.
/// </summary>
public class FxGainStar : MonoBehaviour
{
    public Text textPoint;

    public void Show(int point, Vector3 worldPos)
    {
        textPoint.text = string.Format("+{0}", point);
        FloatUp(worldPos, null);
    }

    public void ShowPerfect(string text, Vector3 worldPos, Action callback)
    {
        textPoint.text = text;
        FloatUp(worldPos, callback);
    }

    public void ShowGainWord(string character, Vector3 worldPos, int index, Action callback)
    {
        textPoint.text = character;
        textPoint.transform.position = Camera.main.WorldToScreenPoint(worldPos);

        // Letter slots sit side by side, one font size apart, centred on the word text; index 0
        // is the first letter.
        Text word = MonoSingleton<UI>.Instance.ingame.wordText;
        float x = (index - (word.text.Length - 1) * 0.5f) * word.fontSize;
        Vector3 slot = word.transform.position + new Vector3(x, 0, 0);

        DOTween.Sequence()
            .Append(textPoint.transform.DOScale(1.5f, 0.1f))
            .Append(textPoint.transform.DOMove(slot, 0.4f))
            .AppendCallback(() =>
            {
                if (callback != null)
                    callback();
                Destroy(gameObject);
            });
    }

    void FloatUp(Vector3 worldPos, Action callback)
    {
        textPoint.transform.position = Camera.main.WorldToScreenPoint(worldPos);

        DOTween.Sequence()
            .Append(textPoint.transform.DOLocalMoveY(textPoint.transform.localPosition.y + 100f, 0.5f))
            .Append(textPoint.DOFade(0f, 0.2f))
            .AppendCallback(() =>
            {
                if (callback != null)
                    callback();
                Destroy(gameObject);
            });
    }
}

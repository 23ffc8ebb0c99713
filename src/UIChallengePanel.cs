/*
 * Each Show call fills the cleared count and the total count for the configured game mode from
 * GameLogic.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChallengePanel: MonoBehaviour
{
    public Text curCount;
    public Text maxCount;
    public GameMode mode;

    public void Show()
    {
        curCount.text = $"{GameLogic.Instance.GetClearCount(mode)}";
        maxCount.text = $"{GameLogic.Instance.GetTableCount(mode)}";
    }
}

/*
 * Shows the heart-purchase box with the current revive-life count, when the label exists, after
 * storing callback as the yes action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPopupBuyHeart : MsgBox
{
    public Text heart;

    public void Show(System.Action callback)
    {
        if (heart != null)
        {
            heart.text = string.Format("{0}", MonoSingleton<GameInfo>.Instance.ReviveLife);
        }
        onYes = callback;
        Show();
    }
}

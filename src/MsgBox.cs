using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base popup with a message and yes/no buttons. An open box sits on GameInfo's popup stack, so
/// the back action closes the most recent one through OnNo.
/// </summary>
public class MsgBox : MonoBehaviour
{
    public Text text;
    public Action onYes;
    Action onNo;

    public void Show()
    {
        gameObject.SetActive(true);
        // A box shown again moves to the top instead of being stacked twice.
        MonoSingleton<GameInfo>.Instance.popupList.Remove(this);
        MonoSingleton<GameInfo>.Instance.AddPopup(this);
    }

    public void Show(string msg)
    {
        text.text = msg;
        Show();
    }

    public void Show(string msg, Action yes, Action no)
    {
        onYes = yes;
        onNo = no;
        Show(msg);
    }

    public void SetCallback(Action yes)
    {
        onYes = yes;
    }

    public void OnYes()
    {
        // Closed first, so the callback may open another popup.
        Close();
        if (onYes != null)
            onYes();
    }

    public void OnNo()
    {
        Close();
        if (onNo != null)
            onNo();
    }

    void Close()
    {
        gameObject.SetActive(false);
        // GameInfo.ClosePopup has already popped the box when it calls OnNo.
        MonoSingleton<GameInfo>.Instance.popupList.Remove(this);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell in the tail list, showing a locked, unlocked or selected state for tailId.
/// </summary>
public class UITailButton : MonoBehaviour
{
    public Image skin;
    public Image selected;
    public Image unlocked;
    public Image gaugeBg;
    public Image gauge;
    public int tailId;

    TailInfo info;

    bool isUnlocked;
    bool isSelected;

    public void Init()
    {
        info        = MonoSingleton<TailManager>.Instance.GetInfo(tailId);
        skin.sprite = info.icon;

        SkinTable t         = MonoSingleton<TailManager>.Instance.GetTable(tailId);
        gauge.fillAmount    = t.GetAchieveRate();
        isUnlocked          = t.IsUnlocked();

        // The selection comes from the list's pending id, so it changes before ApplyChanged.
        isSelected = MonoSingleton<UI>.Instance.tail.curId == tailId;

        if (!isUnlocked)
        {
            AsLocked();
        }
        else if (!isSelected)
        {
            AsUnlocked();
        }
        else
        {
            AsSelected();
        }
    }

    public void OnSelect()
    {
        if (!isUnlocked)
        {
            // Locked tails open the unlock popup instead of selecting.
            SkinTable t = MonoSingleton<TailManager>.Instance.GetTable(tailId);
            MonoSingleton<UI>.Instance.skinPopup.Show(info.icon, t, false);
        }
        else if (!isSelected)
        {
            // Staged on the list; applied when the screen is left.
            MonoSingleton<UI>.Instance.tail.curId = tailId;
            MonoSingleton<UI>.Instance.tail.UpdateList();
        }
    }

    void AsSelected()
    {
        selected.gameObject.SetActive(true);
        unlocked.gameObject.SetActive(false);
        gaugeBg.gameObject.SetActive(false);

        // Records the selected button for the list's auto-scroll.
        MonoSingleton<UI>.Instance.tail.curBtn = gameObject;
    }

    void AsLocked()
    {
        selected.gameObject.SetActive(false);
        unlocked.gameObject.SetActive(false);
        gaugeBg.gameObject.SetActive(true);
    }

    void AsUnlocked()
    {
        selected.gameObject.SetActive(false);
        unlocked.gameObject.SetActive(true);
        gaugeBg.gameObject.SetActive(false);
    }
}

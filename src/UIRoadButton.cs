/*
 * One cell in the road list. Init reads the icon, progress and unlock state for roadId from
 * RoadManager and picks the locked, unlocked or selected look. OnSelect either opens the unlock
 * popup or makes this road the pending choice on the road screen. The selected cell writes itself
 * into the road screen's curBtn so Show can scroll to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRoadButton : MonoBehaviour
{
    public Image skin;
    public Image selected;
    public Image unlocked;
    public Image gaugeBg;
    public Image gauge;
    public int roadId;

    RoadInfo info;

    bool isUnlocked;
    bool isSelected;

    public void Init()
    {
        // roadId 0 loads nothing and keeps the earlier flags, which start false, so a fresh cell
        // shows as locked.
        if (roadId > 0)
        {
            info        = MonoSingleton<RoadManager>.Instance.GetInfo(roadId);
            skin.sprite = info.icon;

            SkinTable t = MonoSingleton<RoadManager>.Instance.GetTable(roadId);
            // A missing table leaves the gauge and isUnlocked unchanged.
            if (t != null)
            {
                gauge.fillAmount    = t.GetAchieveRate();
                isUnlocked          = t.IsUnlocked();
            }

            if ( MonoSingleton<UI>.Instance.road.roadId == roadId)
            {
                isSelected = true;
            }
            else
            {
                isSelected = false;
            }
        }

        // Locked wins over selected, so a locked road never shows the selected look.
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
        // 언락이 안되어 있는 경우엔 언락 팝업 시현
        if (!isUnlocked)
        {
            SkinTable t = MonoSingleton<RoadManager>.Instance.GetTable(roadId);
            if (t != null)
            {
                MonoSingleton<UI>.Instance.skinPopup.Show(info.icon, t, false);
            }
        }
        // 언락이 되어 있으나 미사용중이면 변경
        else if (!isSelected)
        {
            // Sets only the pending id and re-inits every cell. RoadManager changes later, when
            // UIRoad.ApplyChanged runs.
            MonoSingleton<UI>.Instance.road.roadId = roadId;
            MonoSingleton<UI>.Instance.road.UpdateList();
        }
    }

    void AsSelected()
    {
        selected.gameObject.SetActive(true);
        unlocked.gameObject.SetActive(false);
        gaugeBg.gameObject.SetActive(false);

        MonoSingleton<UI>.Instance.road.curBtn        = this.gameObject;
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

/*
 * One row of the skin list. Init loads the skin's info and unlock table from SkinManager. It
 * compares its id with UISkin's pending skinId, sets the icon, and shows one of three states:
 * locked, unlocked or selected. OnSelect opens the condition popup for a locked skin. Otherwise it
 * writes its id into UISkin and refreshes every row, and the new selected row registers itself as
 * UISkin.curBtn.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkinButton : MonoBehaviour {

    public Image skin;
    public Image selected;
    public Image unlocked;
    public Image gaugeBg;
    public Image gauge;

    // hidden only
    public Text hiddenDesc;

    // runtime
    public int skinId;

    /// <summary>
    /// Filled only by Init when skinId is above zero; AsLocked and OnSelect read its isHiddenSkin
    /// flag.
    /// </summary>
    private SkinInfo info;
    /// <summary>
    /// Keeps its previous value when the table is null or skinId is not above zero.
    /// </summary>
    private bool isUnlocked;
    private bool isSelected;

    public void Init()
    {
        if (skinId > 0)
        {
            dcUtil.Log("SkinButton::Init" + skinId);
            info = MonoSingleton<SkinManager>.Instance.GetSkinInfo(skinId);
            SkinTable table = MonoSingleton<SkinManager>.Instance.GetTable(skinId);
            if (table != null)
            {
                // The gauge shows the table's progress ratio as an Image fill amount.
                gauge.fillAmount = table.GetAchieveRate();
                isUnlocked = table.IsUnlocked();
            }
            // Selection follows UISkin's pending skinId, not the skin committed in SkinManager.
            if (MonoSingleton<UI>.Instance.skin.skinId == skinId)
                isSelected = true;
            else
                isSelected = false;

            // update icon
            if (!info.isHiddenSkin)
            {
                skin.sprite = info.icon;
            }
            else
            {
                // A hidden skin shows the shared sprHidden sprite until it is unlocked.
                if (!isUnlocked)
                    skin.sprite = MonoSingleton<SkinManager>.Instance.sprHidden;
                else
                    skin.sprite = info.icon;
            }

        }

        // Locked is checked first, so a locked skin never shows as selected even when its id
        // matches.
        if (!isUnlocked)
            AsLocked();
        else if (!isSelected)
            AsUnlocked();
        else
            AsSelected();
    }

    public void OnSelect()
    {
        if(!isUnlocked)
        {
            // open popup
            SkinTable table = MonoSingleton<SkinManager>.Instance.GetTable(skinId);
            // Passes the sprite already on the icon, which is sprHidden for a locked hidden skin.
            if (table != null)
                MonoSingleton<UI>.Instance.skinPopup.Show(skin.sprite, table, info.isHiddenSkin);
        }
        else if(!isSelected)
        {
            // select me
            MonoSingleton<UI>.Instance.skin.skinId = skinId;
            // Only the pending choice changes here; SkinManager gets the skin later in
            // UISkin.ApplyChanged.
            MonoSingleton<UI>.Instance.skin.UpdateList();


        }
        else
        {
            // nothing
        }
    }

    void AsSelected()
    {
        selected.gameObject.SetActive(true);
        unlocked.gameObject.SetActive(false);
        gaugeBg.gameObject.SetActive(false);

        // Registers this row with UISkin, which scrolls it into view after Show.
        MonoSingleton<UI>.Instance.skin.curBtn = base.gameObject;
    }

    void AsLocked()
    {
        selected.gameObject.SetActive(false);
        unlocked.gameObject.SetActive(false);
        gaugeBg.gameObject.SetActive(true);
        

        // hidden case
        if(info.isHiddenSkin)
        {
            skin.sprite = MonoSingleton<SkinManager>.Instance.sprHidden;
            // A locked hidden skin swaps the gauge for a "Day" label that shows the table's value.
            gaugeBg.gameObject.SetActive(false);
            if(hiddenDesc != null)
            {
                hiddenDesc.gameObject.SetActive(true);
                SkinTable table = MonoSingleton<SkinManager>.Instance.GetTable(skinId);
                if(table != null)
                    hiddenDesc.text = string.Format("Day {0}", table.value);                
            }
        }
        else
        {
            // hiddenDesc is optional, so it is null-checked before being hidden.
            if (hiddenDesc != null)
                hiddenDesc.gameObject.SetActive(false);
        }


    }

    void AsUnlocked()
    {
        selected.gameObject.SetActive(false);
        unlocked.gameObject.SetActive(true);
        gaugeBg.gameObject.SetActive(false);
    }

}

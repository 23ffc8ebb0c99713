/*
 * Popup built on MsgBox. Show fills the icon, description, target count, progress count and gauge
 * from a SkinTable. For a hidden skin it swaps the gauge for a "Day" label, then opens through the
 * parameterless Show. ShowBuyPopup reuses that fill and sets onYes, and ShowNewSkin sets only the
 * icon and onYes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkinConditionPopup : MsgBox
{
    public Image icon;

    public Image gauge;
    public Image gaugeBg;
    public Text count;
    public Text max;
    public Text desc;

    // hidden skin case
    public Text hiddenDesc;
    public Text price;



    public void Show(Sprite spr, SkinTable table, bool isHidden = false)
    {
        // A null sprite leaves the icon from the previous opening in place.
        if (spr != null)
            icon.sprite = spr;

        if (table != null)
        {
            // The description is written only when type is above zero; otherwise the old text
            // stays.
            if(table.type > 0 && desc != null)
                desc.text = table.GetDesc();

            if(max != null)
                max.text = string.Format("{0}", table.value);

            if(count != null)
                count.text = string.Format("{0}", table.GetAchieveCount());

            if(gauge != null)
                gauge.fillAmount = table.GetAchieveRate();
            
            // For hidden skins, table.value appears as a day number in place of the gauge.
            if(isHidden)
            {
                
                hiddenDesc.gameObject.SetActive(true);
                gaugeBg.gameObject.SetActive(false);

                hiddenDesc.text = string.Format("Day {0}", table.value);
            }
            else
            {
                // In the visible case each optional field is null-checked before it is toggled.
                if (hiddenDesc != null)
                    hiddenDesc.gameObject.SetActive(false);

                if (gaugeBg != null)
                    gaugeBg.gameObject.SetActive(true);
            }

        }

        Show();
    }

    public void ShowBuyPopup(Sprite spr, SkinTable table, System.Action callback)
    {
        Show(spr, table);
        // onYes is assigned after Show has already run.
        onYes = callback;
    }

    public void ShowNewSkin(Sprite spr, System.Action callback)
    {
        if (spr != null)
            icon.sprite = spr;

        onYes = callback;
        Show();
    }

}

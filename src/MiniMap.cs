/*
 * Drives a minimap UI: it places a spline-shaped track inside this object, moves a follower along
 * it to mirror the player's progress, and swaps a ball sprite by color name. SetMiniMap takes a
 * new track and hands any previous one back to StageManager through PushMinimap, hiding it.
 * OnDestroy does the same for the current track. Show loads the three sprites from the current
 * skin, so SetColor only shows skin sprites after Show or SetMiniMap has run.
 */
using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.UI;


public class MiniMap : MonoBehaviour
{
    public Dreamteck.Splines.SplineComputer curMinimap;
    public Dreamteck.Splines.SplineFollower follower;
    public Dreamteck.Splines.SplineComputer minimapReference;
    public Text textRoad;
    public Image ball;
    public Sprite red;
    public Sprite yellow;
    public Sprite green;
    public Text textPoint;

    public void OnDestroy()
    {
        dcUtil.Log("MiniMap.OnDestroy");

        if (curMinimap != null)
        {
            StageManager.Instance.PushMinimap(curMinimap.gameObject);
            curMinimap.gameObject.SetActive(false);
            curMinimap = null;
        }
    }
    public void Show()
    {
        this.gameObject.SetActive(true);
        red = SkinManager.Instance.curSkinInfo.minimapRed;
        green = SkinManager.Instance.curSkinInfo.minimapGreen;
        yellow = SkinManager.Instance.curSkinInfo.minimapYellow;
    }
    public void SetMiniMap(Dreamteck.Splines.SplineComputer minimap)
    {
        Show();
        if (curMinimap != null)
        {
            StageManager.Instance.PushMinimap(curMinimap.gameObject);
            curMinimap.gameObject.SetActive(false);
        }
        curMinimap = minimap;
        minimap.gameObject.SetActive(true);
        minimap.transform.SetParent(transform);
        // The track takes the reference object's local position and a unit scale, so every
        // swapped-in track sits in the same spot.
        minimap.transform.localPosition = minimapReference.transform.localPosition;

        minimap.transform.localScale = Vector3.one;
        if(VoodooSauce.GetPlayerCohort()== "MINIMAP_CHANGE_POSITION")
        {
            minimap.transform.localRotation = Quaternion.Euler(0, 0, -90);
        }
        // As the first sibling it is drawn first, so other UI elements under this object render on
        // top of it.
        minimap.transform.SetAsFirstSibling();
        minimap.ResampleTransform();
        // The follower now samples the new track, which UpdateMiniMap then drives with the
        // player's clamped percent.
        follower.computer = minimap;
        textRoad.text = string.Format("ROAD {0}", Player.Instance.Track);
    }
    public void UpdateMiniMap()
    {
        follower.SetPercent(Player.Instance.spline.clampedPercent, false);
    }

    public void SetColor(string color)
    {
        // Any other string leaves the current sprite unchanged.
        switch(color)
        {
            case "Red":
                ball.sprite = red;
                break;
            case "Green":
                ball.sprite = green;
                break;
            case "Yellow":
                ball.sprite = yellow;
                break;
        }
    }
}

/*
 * Skin-selection screen on top of a list base. Show builds one row per skin and stores the skin in
 * use as both the starting id and the pending id. It fills the counters, runs Init on every row,
 * then slides the panel in and scrolls to the selected row. Rows pick a skin by writing skinId and
 * calling UpdateList. ApplyChanged compares the pending id with the starting one and, on a change,
 * leaves for the main state and commits the skin. OnExit slides out only when nothing changed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UISkin : dc.UIList
{
    public Text curCount;
    public Text maxCount;
    public Text starCount;

    public bool hasChanged;

    /// <summary>
    /// Skin id in use when Show last ran; ApplyChanged commits only when skinId differs from it.
    /// </summary>
    private int prevSkinId;
    /// <summary>
    /// Pending choice: written by UISkinButton.OnSelect and read by every row's Init to decide
    /// which row is shown as selected.
    /// </summary>
    public int skinId;


    /// <summary>
    /// Assigned by UISkinButton.AsSelected during row Init; the slide-in callback reads it to
    /// scroll.
    /// </summary>
    public GameObject curBtn;

    public void Show()
    {
        gameObject.SetActive(true);

        // setup content list
        MakeList(MonoSingleton<SkinManager>.Instance.GetMaxCount());
        // Scrolling stays off until the slide-in callback turns it back on and sets the position.
        scrollRect.enabled = false;

        // setup count
        prevSkinId = skinId = MonoSingleton<SkinManager>.Instance.skinId;
        // Because both ids were set to the same value just above, ApplyChanged reports no change
        // until a row picks another skin.
        curCount.text = string.Format("{0}", MonoSingleton<SkinManager>.Instance.GetUnlockedCount());
        maxCount.text = string.Format("{0}", MonoSingleton<SkinManager>.Instance.GetMaxCount());
        starCount.text = string.Format("{0}", MonoSingleton<GameInfo>.Instance.Star);

        // Resets one stored flag and sets another; both persist through PlayerPrefs.
        PlayerPrefs.SetInt("SKIN_NOTICE", 0);
        PlayerPrefs.SetInt("VISIT_SKIN", 1);

        MonoSingleton<SkinManager>.Instance.ConfirmNewUnlockSkin();

        // ready box
        MonoSingleton<UI>.Instance.ready.Show();

        // init skin buttons
        for (int i = 0; i < content.transform.childCount; i++)
        {
            // This Init pass sets curBtn through the selected row, and the callback below reads it
            // after the tween.
            Transform btnTr = content.transform.GetChild(i);

            // get skin button
            UISkinButton btn = btnTr.GetComponent<UISkinButton>();

            // update skin button
            if (btn != null)
                btn.Init();
        }

        // update layout
        RectTransform rt = GetComponent<RectTransform>();
        if (rt)
        {
            Transform panel = rt.GetChild(0);

            // The first child is the sliding panel; it starts at x = -640 and moves to 0 over 0.2
            // s.
            panel.localPosition = new Vector3(-640, 0, 0);

            Sequence seq = DOTween.Sequence();
            seq.Append(panel.DOLocalMoveX(0, 0.2f));
            seq.AppendCallback(() =>
            {
                scrollRect.enabled = true;
                if (curBtn != null)
                {
                    float btnHeight = curBtn.GetComponent<RectTransform>().rect.width;
                    float contentHeight = curBtn.transform.localPosition.y + scrollRect.viewport.rect.height * 0.5f - btnHeight;

                    float maxHeight = scrollRect.content.rect.height - scrollRect.viewport.rect.height;
                    // Converts the row position to ScrollRect's normalized value (1 = top, 0 =
                    // bottom). For example, with a viewport of 800 and content of 2000, maxHeight
                    // is 1200; a row at y = -1000 with width 150 gives -1000 + 400 - 150 = -750,
                    // so move = 450 / 1200 = 0.375.
                    float move = (maxHeight + contentHeight) / maxHeight;
                    if (move < 0)
                        move = 0;
                    else if (move > 1)
                        move = 1;
                    scrollRect.DOVerticalNormalizedPos(move, 0.2f);
                }
            });
        }
    }

    public override void OnInstantiateNode(int index, GameObject node)
    {
        // Row Init loads skin data only for ids above zero.
        node.GetComponent<UISkinButton>().skinId = index;
    }

    public void OnExit()
    {
        // A true result means OnGoMain already ran, so the slide-out is skipped.
        if (ApplyChanged())
            return;
        

        RectTransform rt = GetComponent<RectTransform>();
        if (rt)
        {

            Transform panel = rt.GetChild(0);
            Sequence seq = DOTween.Sequence();
            seq.Append(panel.DOLocalMoveX(-640, 0.2f, true));
            seq.AppendCallback(() =>
            {
                // After sliding to -640, the panel is put back at 0 and the screen is deactivated.
                panel.localPosition = new Vector3(0, 0, 0);
                gameObject.SetActive(false);
            });
        }
    }

    public void OnTail()
    {
        MonoSingleton<UI>.Instance.skin.gameObject.SetActive(false);
        MonoSingleton<UI>.Instance.tail.Show();
    }

    public void OnRoad()
    {
        MonoSingleton<UI>.Instance.skin.gameObject.SetActive(false);
        MonoSingleton<UI>.Instance.road.Show();
    }

    public bool ApplyChanged()
    {
        if (prevSkinId != skinId)
        {
            // Sets GameInfo.ForceNoAds before calling gamestateEnd.OnGoMain, then commits the
            // pending skin through SkinManager.SetSkin.
            MonoSingleton<GameInfo>.Instance.ForceNoAds = true;
            MonoSingleton<GameController>.Instance.gamestateEnd.OnGoMain();

            MonoSingleton<SkinManager>.Instance.SetSkin(skinId);
            return true;
        }

        return false;
    }




    public void UpdateList()
    {
        // Runs Init again on every row so the selected highlight and curBtn follow the new skinId.
        for (int i = 0; i < content.transform.childCount; i++)
        {
            Transform btnTr = content.transform.GetChild(i);
            if (btnTr == null)
                continue;

            // get skin button
            UISkinButton btn = btnTr.GetComponent<UISkinButton>();

            // update skin button
            btn.Init();
        }
    }
}

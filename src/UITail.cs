/*
 * Tail-selection screen built like the skin screen. Show builds one row per tail and stores the
 * current tail as both the starting id and the pending id. It fills the counters and runs Init on
 * every row. After 0.2 s it turns scrolling back on and scrolls to curBtn, with no slide-in.
 * ApplyChanged calls TailManager.SetSkin when the ids differ and returns nothing. Exits and screen
 * switches call it first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITail : dc.UIList
{
    public Text curCount;
    public Text maxCount;
    public Text starCount;

    public bool hasChanged;

    /// <summary>
    /// Tail id in use when Show last ran; compared with curId in ApplyChanged.
    /// </summary>
    private int prevId;
    public int curId;

    public GameObject curBtn;

    public void Show()
    {
        gameObject.SetActive(true);

        // setup content list
        MakeList(MonoSingleton<TailManager>.Instance.GetMaxCount());
        // Scrolling stays off until the delayed callback turns it back on.
        scrollRect.enabled = false;

        // setup count
        prevId = curId = MonoSingleton<TailManager>.Instance.tailId;
        curCount.text = string.Format("{0}", MonoSingleton<TailManager>.Instance.GetUnlockedCount());
        maxCount.text = string.Format("{0}", MonoSingleton<TailManager>.Instance.GetMaxCount());
        starCount.text = string.Format("{0}", MonoSingleton<GameInfo>.Instance.Star);

        MonoSingleton<TailManager>.Instance.ConfirmNewUnlockSkin();

        // ready box
        MonoSingleton<UI>.Instance.ready.Show();

        UpdateList();

        // update layout
        RectTransform rt = GetComponent<RectTransform>();
        if (rt)
        {
            Transform panel = rt.GetChild(0);

            // The panel is placed at 0 directly; unlike UISkin, nothing slides it in.
            panel.localPosition = new Vector3(0, 0, 0);
        }

        for (int i = 0; i < content.transform.childCount; i++)
        {
            Transform btnTr = content.transform.GetChild(i);
            if (btnTr == null)
                continue;

            // get tail button
            UITailButton btn = btnTr.GetComponent<UITailButton>();

            // update tail button
            if (btn != null)
                btn.Init();
        }

        // The callback runs 0.2 s later, after the row Init passes above have had a chance to set
        // curBtn.
        DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
        {
            scrollRect.enabled = true;
            if (curBtn != null)
            {
                float btnHeight = curBtn.GetComponent<RectTransform>().rect.width;
                float contentHeight = curBtn.transform.localPosition.y + scrollRect.viewport.rect.height * 0.5f - btnHeight;

                float maxHeight = scrollRect.content.rect.height - scrollRect.viewport.rect.height;
                // Results outside 0..1 are clamped. For example, with maxHeight 1200 and
                // contentHeight -1500, move is -300 / 1200, which is clamped to 0 (bottom).
                float move = (maxHeight + contentHeight) / maxHeight;
                if (move < 0)
                    move = 0;
                else if (move > 1)
                    move = 1;
                scrollRect.DOVerticalNormalizedPos(move, 0.2f);
            }
        });
    }

    public override void OnInstantiateNode(int index, GameObject node)
    {
        // Node index becomes the row's tail id.
        node.GetComponent<UITailButton>().tailId = index;
    }

    public void OnExit()
    {
        ApplyChanged();
        // The tail change is committed first. If the skin screen also holds a pending change, its
        // ApplyChanged leaves for the main state and the slide-out is skipped.
        if (MonoSingleton<UI>.Instance.skin.ApplyChanged())
            return;

        RectTransform rt = GetComponent<RectTransform>();
        if (rt)
        {

            Transform panel = rt.GetChild(0);
            Sequence seq = DOTween.Sequence();
            seq.Append(panel.DOLocalMoveX(-640, 0.2f, true));
            seq.AppendCallback(() =>
            {
                panel.localPosition = new Vector3(0, 0, 0);
                gameObject.SetActive(false);
            });
        }
    }

    public void OnSkin()
    {
        
        ApplyChanged();
        // Activates the skin screen's GameObject directly, without running UISkin.Show.
        MonoSingleton<UI>.Instance.skin.gameObject.SetActive(true);
        MonoSingleton<UI>.Instance.tail.gameObject.SetActive(false);
    }

    public void OnRoad()
    {
        ApplyChanged();
        MonoSingleton<UI>.Instance.road.Show();
        MonoSingleton<UI>.Instance.tail.gameObject.SetActive(false);
    }

    public void ApplyChanged()
    {
        if (prevId != curId)
        {
            // prevId is not updated here, so each later call before the next Show sends curId
            // again.
            MonoSingleton<TailManager>.Instance.SetSkin(curId);
        }
    }

    public void UpdateList()
    {
        // Runs Init on every row so each row's state is redrawn.
        for(int i=0; i<content.transform.childCount; i++)
        {
            Transform btnTr = content.transform.GetChild(i);
            if (btnTr == null)
                continue;

            // get tail button
            UITailButton btn = btnTr.GetComponent<UITailButton>();

            // update tail button
            btn.Init();
        }
    }
}

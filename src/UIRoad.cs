/*
 * List screen for road skins. Show builds one button per road, records the current road id and
 * refreshes the counters and the ready screen. After 0.2 s it turns scrolling back on and scrolls
 * so the selected button (curBtn, which the button sets in AsSelected) is in view. Buttons change
 * roadId through OnSelect, and ApplyChanged commits it to RoadManager only if it differs from the
 * id at open. OnExit, OnSkin and OnTail each call ApplyChanged first.
 */
using dc;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIRoad : UIList
{
    public Text maxCount;
    public Text starCount;
    public bool hasChanged;
    /// <summary>
    /// Road id when Show ran, compared against in ApplyChanged.
    /// </summary>
    int prevId;
    public int roadId;
    public GameObject curBtn;
    public Text curCount;
    public void Show()
    {
        gameObject.SetActive(true);

        MakeList(MonoSingleton<RoadManager>.Instance.GetMaxCount());

        // Scrolling stays off until the delayed callback below turns it back on.
        scrollRect.enabled = false;

        // Both ids start equal, so exiting without a selection commits nothing.
        prevId = roadId = MonoSingleton<RoadManager>.Instance.roadId;
        curCount.text   = string.Format("{0}", MonoSingleton<RoadManager>.Instance.GetUnlockedCount());
        maxCount.text   = string.Format("{0}", MonoSingleton<RoadManager>.Instance.GetMaxCount());
        starCount.text  = string.Format("{0}", MonoSingleton<GameInfo>.Instance.Star);

        MonoSingleton<RoadManager>.Instance.ConfirmNewUnlockSkin();
        MonoSingleton<UI>.Instance.ready.Show();

        UpdateList();

        RectTransform canvasRect = GetComponent<RectTransform>();
        if (canvasRect)
        {
            Transform panel = canvasRect.GetChild(0);
            panel.localPosition = new Vector3(0, 0, 0);
        }

        for (int i = 0; i < content.transform.childCount; i ++)
        {
            Transform pieceTransform    = content.transform.GetChild(i);

            UIRoadButton pieceBtn       = pieceTransform.GetComponent<UIRoadButton>();
            if (pieceBtn != null)
            {
                pieceBtn.Init();
            }
        }

        Sequence sq = DOTween.Sequence();

        sq.AppendInterval(0.2f);
        sq.AppendCallback( () =>
            {
                scrollRect.enabled = true;
                if (curBtn != null)
                {
                    // The button height is read from the rect's width. With content 2000, viewport
                    // 1000, button y -1200 and width 100: movePos is -800, the movable height is
                    // 1000, and the target is 0.2, clamped to 0..1.
                    float viewportHeight        = scrollRect.viewport.rect.height;
                    RectTransform buttonRect    = curBtn.GetComponent<RectTransform>();
                    float buttonHeight          = buttonRect.rect.width;
                    float contentHeight         = scrollRect.content.rect.height;

                    float movePos               = curBtn.transform.localPosition.y + viewportHeight * 0.5f - buttonHeight;
                    float movableHeight         = contentHeight - viewportHeight;
                    float target                = (movableHeight + movePos) / movableHeight;
                    if (target < 0)
                    {
                        target = 0;
                    }
                    else if (target > 1)
                    {
                        target = 1;
                    }

                    scrollRect.DOVerticalNormalizedPos(target, 0.2f);
                }
            }
        );
    }

    /// <summary>
    /// The list index becomes the road id, so index 0 gives roadId 0, which UIRoadButton.Init skips
    /// when loading info.
    /// </summary>
    public override void OnInstantiateNode(int index, GameObject node)
    {
        node.GetComponent<UIRoadButton>().roadId = index;
    }

    public void OnExit()
    {
        ApplyChanged();

        // If the skin screen's ApplyChanged returns true, the exit stops here and this panel stays
        // open.
        if (MonoSingleton<UI>.Instance.skin.ApplyChanged())
        {
            return;
        }

        RectTransform canvasRect = GetComponent<RectTransform>();
        if (canvasRect)
        {
            Transform panel = canvasRect.GetChild(0);

            Sequence sq = DOTween.Sequence();
            // Slides left 640 units with snapping over 0.2 s, then resets the position so the next
            // Show starts centred.
            sq.Append(panel.DOLocalMoveX(-640, 0.2f, true));
            sq.AppendCallback(() =>
            {
                panel.localPosition = new Vector3(0, 0, 0);
                gameObject.SetActive(false);
            });
        }
    }

    public void OnSkin()
    {
        ApplyChanged();
        MonoSingleton<UI>.Instance.skin.gameObject.SetActive(true);
        MonoSingleton<UI>.Instance.road.gameObject.SetActive(false);
    }

    public void OnTail()
    {
        ApplyChanged();
        MonoSingleton<UI>.Instance.road.gameObject.SetActive(false);
        MonoSingleton<UI>.Instance.tail.Show();
    }

    public void ApplyChanged()
    {
        if (prevId != roadId)
        {
            MonoSingleton<RoadManager>.Instance.SetSkin(roadId);
        }
    }

    /// <summary>
    /// Re-runs Init on every cell so the selected look moves to the new roadId. A child without a
    /// UIRoadButton fails at Init.
    /// </summary>
    public void UpdateList()
    {
        for (int i = 0; i < content.transform.childCount; i++)
        {
            Transform pieceTransform = content.transform.GetChild(i);

            if (pieceTransform == null)
            {
                continue;
            }

            UIRoadButton pieceBtn = pieceTransform.GetComponent<UIRoadButton>();
            pieceBtn.Init();
        }
    }
}

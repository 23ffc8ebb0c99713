/*
 * Runs a horizontal pager of challenge panels, one 640-unit page each. The static
 * curChallengeIndex chooses the page and keeps its value between openings. Show slides the screen
 * in from the left and places the panel strip at the current page. When the slide ends, it turns
 * scrolling back on, may reopen the start popup for prevStageId, and makes every panel active. The
 * left and right buttons move the strip one page. Every page change updates the buttons and tells
 * the matching mode manager that the stage was shown. OnExit leaves only the current panel active
 * and slides the screen out.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class UIChallenge : MonoBehaviour 
{
	public ScrollRect scrollRect;
	public GameObject content;
	public RectTransform panelLists;
    public static int curChallengeIndex = 0;
    public static int prevStageId = 0;
	public Button btnRight;
	public Button btnLeft;
	public UIChallengePanel[] challengeList;
	public Image moreChallenge;

    private void Awake()
    {
       
    }
    public void Show()
	{
		gameObject.SetActive(true);;
		scrollRect.enabled = false;

		for (int i = 0; i < challengeList.Length; i++)
		{
			challengeList[i].Show();
		}

		UpdateLRBtn();

		InitChallengePanel();
        
		SetShowedNewStage();
		
        // Scrolling stays off until the slide-in finishes, so dragging cannot fight the tween.
        var rt = GetComponent<RectTransform>();
        if (rt)
        {
            var panel = rt.GetChild(0);
            // Starts the first child one page to the left, so the 0.2 s move to x = 0 slides it
            // into view.
            panel.localPosition = new Vector3(-640, 0, 0);
            Sequence seq = DOTween.Sequence();
            seq.Append(panel.DOLocalMoveX(0, 0.2f));
            seq.AppendCallback(() =>
            {
                scrollRect.enabled = true;
                // A value above zero names a stage to reopen. The popup is shown for it once, and
                // then the value is cleared.
                if (prevStageId > 0)
                {
                    UI.Instance.challengeStartPopup.Show(challengeList[curChallengeIndex].mode, prevStageId);
                    prevStageId = 0;
                }
                ActiveAllChallengePanel();
            });
        }
    }
	/// <summary>
	/// Jumps to the first panel whose mode matches. If none matches, the index kept from the last
	/// visit stays.
	/// </summary>
	public void Show(GameMode mode)
	{
		Show();
		ActiveAllChallengePanel();
		for (int i = 0; i < challengeList.Length; i++)
		{
			if (challengeList[i].mode == mode)
			{
				curChallengeIndex = i;
				Vector3 clPos = panelLists.transform.localPosition;
				// Example: a match at i = 2 moves the strip to x = -1280.
				panelLists.transform.localPosition = new Vector3(-640 * i, clPos.y, clPos.z);
				UpdateLRBtn();
				SetShowedNewStage();
				break;
			}
		}
	}

	// 나갈때
	public void OnExit()
	{	
		prevStageId = 0;
        UpdateChallengePanel();                             //  변경된 challenge  보이도록 처리
        UI.Instance.ready.UpdateChallengeButton();          //  ready 화면에 챌린지 버튼위 뭔가 숫자 갱신처리하자

        var rt = GetComponent<RectTransform>();
        if (rt)
        {
            var panel = rt.GetChild(0);

            Sequence seq = DOTween.Sequence();
            seq.Append(panel.DOLocalMoveX(-640, 0.2f, true));               //  왼쪽으로 움직이면서 없어짐
            seq.AppendCallback(() =>
            {
                panel.localPosition = new Vector3(0, 0, 0);
                gameObject.SetActive(false);
            });
        }
    }

	public void OnRight()
	{
		// The index changes at once, while the strip moves one page over 0.5 s. UpdateLRBtn
		// disables this button on the last page.
		curChallengeIndex++;
		ActiveAllChallengePanel();
		(panelLists.DOBlendableLocalMoveBy(Vector3.right * -640, 0.5f)).onComplete = () =>
		{
		}; ;
		UpdateLRBtn();
		SetShowedNewStage();
	}
    public void OnLeft()
	{
		curChallengeIndex--;
		ActiveAllChallengePanel();
		(panelLists.DOBlendableLocalMoveBy(Vector3.right * 640, 0.5f)).onComplete = () =>
		{
		}; ;
		UpdateLRBtn();
		SetShowedNewStage();
	}

	void UpdateLRBtn()
	{
		// Example: with 4 panels, index 3 disables the right button and fades out the
		// moreChallenge hint.
		if (curChallengeIndex >= challengeList.Length - 1)
		{
			btnRight.interactable = false;
			moreChallenge.DOFade(0, 0.2f);
		}
		else
		{
			btnRight.interactable = true;
			moreChallenge.DOFade(1, 0.2f);
		}

		if (curChallengeIndex <= 0)
		{
			btnLeft.interactable = false;
		}
		else
		{
			btnLeft.interactable = true;
		}
	}
	void InitChallengePanel()
	{		
		// Example: index 2 places the strip at x = -1280.
		panelLists.localPosition = Vector3.right * -640 * curChallengeIndex;
		UpdateChallengePanel();
	}
	void UpdateChallengePanel()
	{
		for (int i = 0; i < challengeList.Length; i++)
		{
			if(i == curChallengeIndex)
			{
				challengeList[i].gameObject.SetActive(true);
			}
			else				
			{
				challengeList[i].gameObject.SetActive(false);
			}
		}
	}
	
	void ActiveAllChallengePanel()
	{
		for (int i = 0; i < challengeList.Length; i++)
		{
			challengeList[i].gameObject.SetActive(true);
		}
	}

	void SetShowedNewStage()
	{
		dcUtil.Log("challengeList.Length = " + challengeList.Length);
		dcUtil.Log("curChallengeIndex = " + curChallengeIndex);
		// An index past the end of the list returns without marking anything.
		if (challengeList.Length <= curChallengeIndex)
			return;
		
		var cp = challengeList[curChallengeIndex];
		if (cp == null)
			return;

		// Modes other than these four are not marked.
		switch (cp.mode)
        {
			case GameMode.CLASSIC:
				MonoSingleton<ClassicManager>.Instance.SetShowedStage();
				break;

			case GameMode.SPEED:
				MonoSingleton<SpeedManager>.Instance.SetShowedStage();
				break;

			case GameMode.WORD:
				MonoSingleton<WordManager>.Instance.SetShowedStage();
				break;

			case GameMode.TWOTRACK:
				MonoSingleton<TwoTrackManager>.Instance.SetShowedStage();
				break;
		}
	}
}

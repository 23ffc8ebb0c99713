using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class UIChallengeComplete : MonoBehaviour 
{	
	public Text text;

	public GameObject panelRaceComplete;				//  Race Race의 성공창
	public GameObject panelRaceFailOnComplete;          //  Race Race의 실패창
	public Text raceTrack;								//  버튼text용 Track 표시
	public GameObject raceSkipTrack;					//  광고 노출 가능할때의 Track 표시 표시

	public void Show()
	{			
		var rt = text.GetComponent<RectTransform>();
		if (rt)
		{
			var pos = rt.localPosition;
			// Starts one 640-wide screen to the left and slides to x = 0.
			pos.x = -640;
			rt.localPosition = pos;
			gameObject.SetActive(true);

			Sequence seq = DOTween.Sequence();
			seq.Append(rt.DOLocalMoveX(0, 0.2f));               //  로컬위치 x=0으로 이동
		}
	}

	public void OnExit()
	{
		var rt = GetComponent<RectTransform>();
		if (rt)
		{
			var panel = rt.GetChild(0);

			Sequence seq = DOTween.Sequence();
			seq.Append(panel.DOLocalMoveY(1136, 0.3f, true));               //  위로 올라가면서 없어짐
			seq.AppendCallback(() =>
			{
				// Reset after hiding, so the next Show starts from the resting position.
				panel.localPosition = new Vector3(0, 0, 0);
				gameObject.SetActive(false);
			});
		}
	}

	//  Race Race 의 Stage 1~10까지 successs 표시
	public void ShowRaceComplete()
	{
		gameObject.SetActive(true);
		panelRaceComplete.SetActive(true);
    }

	//  Race Race의 마지막 Stage 제외 성공
	public void ShowRaceFailOnComplete()
	{
		gameObject.SetActive(true);
		panelRaceFailOnComplete.SetActive(true);
		text.gameObject.SetActive(false);

		raceTrack.text = string.Format("Track {0}", MonoSingleton<RaceManager>.Instance.curStageId);

		// The skip shows only when a rewarded video is ready.
		if( VoodooSauce.IsRewardedVideoAvailable())
        {
			raceSkipTrack.SetActive(true);
        }
		else
        {
			raceSkipTrack.SetActive(false);
		}

		// Runs last so a cleared last stage hides the skip even when a video is ready.
		if (MonoSingleton<RaceManager>.Instance.IsLastStageCleared())
		{
			raceSkipTrack.SetActive(false);
		}
	}
}

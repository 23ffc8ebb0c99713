/*
 * Fills the challenge-start box from the info for the given mode and id. WORD uses the word panel
 * with a subtitle, and other modes use the plain message, before the box is shown. Confirming
 * starts the mission, closes the challenge screen, hides the ready screen and opens
 * challenge-ready with the info's description (and subtitle for WORD).
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupChallengeStart : MsgBox
{
	public Text title;
	public Text msg;

	public GameObject wordPanel;
	public Text wordSubTitle;
	public Text wordMsg;

	public void Show(GameMode mode, int id)
	{
		ChallengeInfo info = MonoSingleton<GameLogic>.Instance.GetInfo (mode, id);
		if (info != null) 
		{
			if (mode == GameMode.WORD) 
			{
				wordPanel.SetActive (true);
				msg.gameObject.SetActive (false);

				title.text = info.GetTitle ();
				wordMsg.text = info.GetDesc ();
				wordSubTitle.text = info.GetSubTitle ();
			}
			else 
			{
				wordPanel.SetActive (false);
				msg.gameObject.SetActive (true);
				title.text = info.GetTitle ();
				msg.text = info.GetDesc ();				
			}

		}

		// The box is shown even when no info is found, keeping whatever texts it already had.
		Show ();
		SetCallback (() =>
			{
				MonoSingleton<GameLogic>.Instance.StartMission (mode, id);
				MonoSingleton<UI>.Instance.challenge.OnExit ();
				MonoSingleton<UI>.Instance.ready.gameObject.SetActive (false);
				if (mode == GameMode.WORD) 
				{
					MonoSingleton<UI>.Instance.challengeReady.ShowWordInfo (info.GetSubTitle (), info.GetDesc ());
				} 
				else 
				{
					MonoSingleton<UI>.Instance.challengeReady.Show (info.GetDesc ());
				}
			});
	}
}

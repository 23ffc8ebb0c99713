/*
 * Offers to open the first entry in the challenge screen's list whose mode manager reports a new
 * stage; only CLASSIC, SPEED and WORD entries are checked. If none has one, nothing is shown.
 * Confirming opens the challenge screen on that mode with the matching "Try" message.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupTryChallenges : MsgBox
{
	public void ShowPopup()
	{
		GameMode mode = GameMode.CLASSIC;
		bool hasStage = false;
		string msg = "Try Speed mode!";
		for (int i = 0; i < MonoSingleton<UI>.Instance.challenge.challengeList.Length; i++) 
		{
			switch (MonoSingleton<UI>.Instance.challenge.challengeList [i].mode) 
			{
				case GameMode.CLASSIC:
					if (MonoSingleton<ClassicManager>.Instance.HasNewStage ()) 
					{
						hasStage = true;
						mode = GameMode.CLASSIC;
						msg = "Try Classic mode!";
					}
					break;
				case GameMode.SPEED:
					if (MonoSingleton<SpeedManager>.Instance.HasNewStage ()) 
					{
						hasStage = true;
						mode = GameMode.SPEED;
						msg = "Try Speed mode!";
					}
					break;
				case GameMode.WORD:
					if (MonoSingleton<WordManager>.Instance.HasNewStage ()) 
					{
						hasStage = true;
						mode = GameMode.WORD;
						msg = "Try Word mode!";
					}
					break;
			}

			// Stopping at the first match makes list order decide the suggested mode; the starting
			// mode and message are only used if a match replaces them.
			if (hasStage == true)
				break;
		}

		if (hasStage == false)
			return;

		Show (msg, () => {
			MonoSingleton<UI>.Instance.challenge.Show (mode);
		}, null);
	}
}

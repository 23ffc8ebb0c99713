/*
 * Shows a stage number on a button and tints it with clearedColor when GameLogic reports that
 * stage cleared. Selecting it opens the challenge start popup for that mode and stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChallengeButton : MonoBehaviour 
{
	public Text textNumber;
	public Image imageBg;
	public Color clearedColor;
	public int stageNumber;
	private bool isCleared; 
	public GameMode mode;

	public void Start()
	{
		Init();
	}

	public void Init()
	{
		ChallengeInfo info = MonoSingleton<GameLogic>.Instance.GetInfo(mode, stageNumber);
		isCleared = info.IsCleared();
		textNumber.text = string.Format("{0}", stageNumber);
		if(isCleared)
		{
			imageBg.color = clearedColor;
		}		
	}
	
	public void OnSelect()
	{
        UI.Instance.challengeStartPopup.Show(mode, stageNumber);
	}
}

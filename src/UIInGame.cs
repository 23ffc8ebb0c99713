/*
 * Drives the in-game HUD. Show activates the widgets for the current GameLogic.gameMode and, for
 * CLASSIC, SPEED and RACE, points textPoint at that mode's score label, so later UpdatePoint and
 * ShowPointAnimation calls write there. Awake can first swap in the alternate minimap and its
 * score label for one player cohort. The other Show methods spawn effect prefabs, and most of them
 * are destroyed two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIInGame : MonoBehaviour
{
	public Canvas canvas;

	public Text textPoint;

	public Image imageRing;

	public GameObject fxGreat;
	public GameObject fxAwesome;
	public GameObject fxNewBest;
	public GameObject fxMiss;
	public FxGainStar fxPerfect;
	public AniDownToUp fxGood;
	public GameObject fxLap;

	/// <summary>
	/// Set on the first ShowNewBest call and never reset in this class, so the new-best effect
	/// appears at most once per instance.
	/// </summary>
	private bool	bShowNewBest;

	public Text textReviveTimer;

	public Text challengePoint;
	public Text challengeTargetPoint;
	public Text challengeSec;
	public Image challengeTimer;

	public GameObject  panelSpeedMode;
	public Text speedPoint;
	public Text speedTargetPoint;
	public Text speedSec;
	public Image speedTimer;

	public GameObject panelRaceMode;
	public Text racePoint;
	public Text raceTh;
	public Text raceTargetRank;
	public Image raceCurrentPos;
	public Image raceCurrentPosFrom;
	public Image raceCurrentPosTo;

	public GameObject panelWordMode;
	public Text wordText;

	public MiniMap minimap;
	/// <summary>
	/// Alternate minimap that Awake uses instead of minimap, taking its score label as textPoint,
	/// for players in the checked cohort.
	/// </summary>
	public MiniMap minimap_test;

	void Awake()
	{
		if(VoodooSauce.GetPlayerCohort() == "MINIMAP_CHANGE_POSITION"){
			minimap = minimap_test;
			textPoint = minimap.textPoint;
		}
	}

	public void Show()
	{
		// Awake runs on the object's first activation here, so the cohort's textPoint swap happens
		// before the switch below can override it.
		gameObject.SetActive (true);
		// ENDLESS and WORD keep the current textPoint; TWOTRACK activates nothing extra.
		switch (GameLogic.gameMode) 
		{
		case GameMode.ENDLESS:
			textPoint.gameObject.SetActive (true);
			break;
		case GameMode.CLASSIC:
			challengePoint.gameObject.SetActive(true);
			challengeTargetPoint.gameObject.SetActive(true);
			// The target is shown as a slash and a number, so a stage value of 30 reads "/30"
			// beside the score.
			challengeTargetPoint.text = string.Format ("/{0}", MonoSingleton<ClassicManager>.Instance.curInfo.value);
			// The seconds text and timer image appear only for stages with a positive time; zero
			// or less leaves them as they were.
			if(MonoSingleton<ClassicManager>.Instance.curInfo.time > 0)
			{
				challengeSec.gameObject.SetActive(true);
				challengeSec.text = string.Format ("{0}", MonoSingleton<ClassicManager>.Instance.curInfo.time); 
				challengeTimer.gameObject.SetActive(true);
			}
			textPoint = challengePoint;
			break;
		case GameMode.TWOTRACK:
			break;
		case GameMode.SPEED:
			panelSpeedMode.SetActive(true);
			speedTargetPoint.text = string.Format ("/{0}", MonoSingleton<SpeedManager>.Instance.curInfo.value);
			// The speed panel is always shown; only the seconds text depends on a positive time.
			if(MonoSingleton<SpeedManager>.Instance.curInfo.time > 0)
			{
				speedSec.text = string.Format ("{0}", MonoSingleton<SpeedManager>.Instance.curInfo.time); 
			}
			textPoint = speedPoint;
			break;
		case GameMode.RACE:
			panelRaceMode.SetActive(true);
			raceTargetRank.text = MonoSingleton<RaceManager>.Instance.curInfo.GetTargetRankString();
			textPoint = racePoint;
			break;
		case GameMode.WORD:
			panelWordMode.SetActive(true);
			wordText.text = MonoSingleton<WordManager>.Instance.curInfo.GetSubTitle();
			break;
		}
	}

	/// <summary>
	/// SPEED shows one more than point, so 4 displays "5"; every other mode shows point unchanged.
	/// </summary>
	public void UpdatePoint(int point)
	{
		if (GameLogic.gameMode == GameMode.SPEED) 
		{
			textPoint.text = string.Format ("{0}", point + 1);
		}
		else 
		{
			textPoint.text = string.Format ("{0}", point);
		}
	}

	public void ShowPointAnimation()
	{
		// Scales to 1.5 over 0.1 s and back to 1 over 0.1 s, a 0.2 s pulse; each call starts its
		// own sequence.
		DOTween.Sequence ().Append (textPoint.rectTransform.DOScale (1.5f, 0.1f)).Append (textPoint.rectTransform.DOScale (1f, 0.1f));
	}

	public void ShowGreat()
	{
		// The spawned instance removes itself after 2 seconds.
		Destroy (Instantiate (fxGreat), 2f);
	}
	public void ShowAwesome()
	{
		Destroy (Instantiate (fxAwesome), 2f);
	}
	public void ShowNewBest()
	{
		if (bShowNewBest == true)
			return;
		
		bShowNewBest = true;

		// In the cohort, the effect's first child is moved 100 units down before the instance is
		// destroyed after 2 s.
		if(VoodooSauce.GetPlayerCohort() == "MINIMAP_CHANGE_POSITION"){
			GameObject obj = Instantiate (fxNewBest);

			Transform showObj = obj.transform.GetChild(0);

			if(showObj != null){
				showObj.transform.localPosition += new Vector3(0, -100, 0);
			}

			Destroy (obj, 2f);
		}else{
			Destroy (Instantiate (fxNewBest), 2f);	
		}
	}
	public void ShowMiss()
	{
		Instantiate (fxMiss);
	}
	/// <summary>
	/// Reuses the fxGreat prefab and writes "ROAD" and the player's Track into its first child, so
	/// Track 2 shows "ROAD 2"; the cohort also shifts that text 100 units down.
	/// </summary>
	public void ShowTrack()
	{
		if (VoodooSauce.GetPlayerCohort() == "MINIMAP_CHANGE_POSITION") {
			GameObject obj = Instantiate (fxGreat);

			Text track = obj.transform.GetChild (0).GetComponent<Text> ();
			track.text = string.Format ("ROAD {0}", Player.Instance.Track);

			if (track != null) {
				track.transform.localPosition += new Vector3 (0, -100, 0);
			}
			Destroy (obj, 2f);
		} else {

			GameObject obj = Instantiate (fxGreat);

			Text track = obj.transform.GetChild (0).GetComponent<Text> ();
			track.text = string.Format ("ROAD {0}", Player.Instance.Track);
			Destroy (obj, 2f);
		}

	}
	/// <summary>
	/// A lap that is not final shows the Track number, so 3 reads "3 LAP"; the final lap shows
	/// "FINAL LAP".
	/// </summary>
	public void ShowLap(bool isFinal)
	{
		GameObject fxObj = Instantiate(fxLap);
		Text tt = fxObj.transform.GetChild(0).GetComponent<Text>();
		if (!isFinal)
		{
			tt.text = string.Format ("{0} LAP", Player.Instance.Track);
		}
		else 
		{
			tt.text = "FINAL LAP";
		}
		Destroy(fxObj, 2f);
	}

	public void ShowPerfect(int combo, Vector3 pos)
	{
		string word;
		string[] words = new string[]{"GOOD", "GREAT", "AWESOME", "MARVELOUS", "TERRIFIC", "WONDERFUL", "INCREDIBLE", "AMAZING"};
		// The integer Random.Range excludes its upper bound, so the index is 0 to 7 and each of
		// the eight words is equally likely.
		word = words [Random.Range (0, words.Length)];

		AniDownToUp comboObj = Instantiate(fxGood);
		if (comboObj) 
		{
			Text tt = comboObj.transform.GetChild(0).GetComponent<Text>();
			tt.text = word;
		}
	}

	public void ShowChallengeGreat(Vector3 worldPos)
	{
		string word = "GREAT";
		AniDownToUp comboObj = Instantiate(fxGood);
		if (comboObj) 
		{
			Text tt = comboObj.transform.GetChild(0).GetComponent<Text>();
			tt.text = word;
			// The world point is converted to screen pixels, and the label is placed 50 pixels
			// above it.
			Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
			comboObj.transform.position = screenPos + new Vector3(0, 50, 0);
		}
	}
	/// <summary>
	/// Shows the revive countdown as a whole number; HideReviveTimer turns the label off again.
	/// </summary>
	public void ShowReviveTimer(int time)
	{
		textReviveTimer.gameObject.SetActive (true);
		textReviveTimer.text = string.Format ("{0}", time);
	}
	public void HideReviveTimer()
	{
		textReviveTimer.gameObject.SetActive (false);
	}
}

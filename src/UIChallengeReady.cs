/*
 * Info screen shown before a challenge, with separate sub-panels for challenge, race and word
 * modes. Each Show method activates the screen and one sub-panel, then fills that sub-panel's
 * text. No method hides the other sub-panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChallengeReady: MonoBehaviour
{
    public Text msg;
    public GameObject panelChallenge;
    public GameObject panelRace;
    public GameObject panelWord;
    public Text raceTrack;
    public Text raceDesc;
    public Text wordMission;
    public Text wordDesc;

    public void Show(string desc)
    {
        gameObject.SetActive(true);
        panelChallenge.SetActive(true);
        msg.text = desc;
    }

    public void ShowRaceInfo(int track, string desc)
    {
        gameObject.SetActive(true);
        panelRace.SetActive(true);
        // Prefixes the number, so track 3 reads "Track 3".
        raceTrack.text = $"Track {track}";
        raceDesc.text = desc;
    }

    public void ShowWordInfo(string mission, string desc)
    {
        gameObject.SetActive(true);
        panelWord.SetActive(true);
        wordMission.text = mission;
    }
}

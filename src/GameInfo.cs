/*
 * Holds scores, settings and lifetime counters; most of them are read from and written to
 * PlayerPrefs on every access. Best score and best track are loaded in Start and written back only
 * when a run beats them. Named counters are bumped with IncreaseGameStat and read back for
 * achievements, and the play-day count has a once-per-day guard. Each log helper builds an event
 * name and passes it to LogEvent, which also sends it as a Facebook app event when the SDK is
 * initialized. Open popups sit in a list that ClosePopup treats as a stack.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;

public class GameInfo : MonoSingleton<GameInfo> {

    /// <summary>
    /// Persisted properties keep no cache: each get reads PlayerPrefs, so Star reads 520 and
    /// RaceLevel reads 1 when nothing is stored.
    /// </summary>
    public int Star { 
        get { return PlayerPrefs.GetInt("Star", 520); } 
        set { PlayerPrefs.SetInt("Star", value); } 
    }

    public int ReviveLife { 
        get { return PlayerPrefs.GetInt("ReviveLife", 0); } 
        set { PlayerPrefs.SetInt("ReviveLife", value); } 
    }

    /// <summary>
    /// These static counters live only as long as the process and are not saved.
    /// </summary>
    public static int PlayCount { get; set; }
    public static int TryChallengeCounter { get; set; }
    
    public float Score { get; set; }
    public int BestScore { get; set; }
    public bool NewBest { get; set; }

    public int BestTrack { get; set; }
    public bool NewBestTrack { get; set; }

    public int RaceLevel { 
        get { return PlayerPrefs.GetInt("RaceLevel", 1); }
        set { PlayerPrefs.SetInt("RaceLevel", value); }
    }

    public int RacePlayCount { 
        get { return PlayerPrefs.GetInt("RacePlayCount", 0); }
        set { PlayerPrefs.SetInt("RacePlayCount", value); }
    }

    /// <summary>
    /// Flags are stored as 1 or 0, and any stored value other than 1 reads as false. Vibration and
    /// sound default to on, no-ads to off.
    /// </summary>
    public bool UseVibrate
    {
        get { return PlayerPrefs.GetInt("UseVibrate", 1) == 1 ? true : false; }
        set { PlayerPrefs.SetInt("UseVibrate", value ? 1 : 0); }
    }

    public bool UseSound
    {
        get { return PlayerPrefs.GetInt("UseSound", 1) == 1 ? true : false; }
        set { PlayerPrefs.SetInt("UseSound", value ? 1 : 0); }
    }

    public bool PurchaseNoAds
    {
        get { return PlayerPrefs.GetInt("PurchaseNoAds", 0) == 1 ? true : false; }
        set { PlayerPrefs.SetInt("PurchaseNoAds", value ? 1 : 0); }
    }

    public bool ForceAds { get; set; }
    public bool ForceNoAds { get; set; }

    public const string STAT_REACHPOINT = "REACHPOINT";
    public const string STAT_PLAYGAMES = "PLAYGAMES";
    public const string STAT_CLEARCLASSIC = "CLEARCLASSIC";
    public const string STAT_PLAYDAYS = "PLAYDAYS";
    public const string STAT_PLAYDAYSTIMESTAMP = "PLAYDAYS_TIMESTAMP";
    public const string STAT_USEREVIVE = "USEREVIVE";
    public const string STAT_UNLOCKSKIN = "UNLOCKSKIN";
    public const string STAT_CLEARSPEED = "CLEARSPEED";


    public static bool ShowBanner = false;

    /// <summary>
    /// Popups are kept in the order they opened; the last entry is the topmost and closes first.
    /// </summary>
    public System.Collections.ArrayList popupList;

    // Use this for initialization
    void Start () {
        // Best values are read from PlayerPrefs once. Later changes stay in memory until
        // UpdateBestScore or UpdateBestTrack saves a higher value.
        BestScore  = PlayerPrefs.GetInt("BestScore", 0);
        NewBest = false;

        BestTrack = PlayerPrefs.GetInt("BestTrack", 0);
        NewBestTrack = false;

        popupList = new System.Collections.ArrayList();
        
        ForceAds = false;
        ForceNoAds = false;
    }

    public void UpdateBestScore()
    {
        // Score is truncated before the compare, so 12.9 against a best of 12 is not a new best.
        if ((int) Score > BestScore) {
            BestScore = (int) Score;
            PlayerPrefs.SetInt("BestScore", BestScore);
            NewBest = true;
        }
    }

    public void IncreaseScore(float score)
    {
        Score += score;
        
        // Nothing is shown while BestScore is 0, so a first-ever scored run never shows it. Once
        // past the best, every further call shows it again.
        if( GameLogic.gameMode == GameMode.ENDLESS && BestScore > 0 && Score > BestScore)
        {
            MonoSingleton<UI>.Instance.ingame.ShowNewBest();
        }
    }

    public void UpdateBestTrack()
    {
        // Saved and flagged only when the player's current track is strictly higher than the
        // stored best.
        int curTrack = Player.Instance.Track;
        if (curTrack > BestTrack) {
            BestTrack = curTrack;
            PlayerPrefs.SetInt("BestTrack", BestTrack);
            NewBestTrack = true;
        }
    }

    public static void LogEvent(string name) {
        dcUtil.Log(name);
        
        // Without an initialized SDK the event is only logged locally; otherwise the app version
        // is sent as the Description parameter.
        if (!FB.IsInitialized) return;

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["Description"] = Application.version;
        FB.LogAppEvent(name, parameters: parameters);
    }

    public static void LogEventGetPoint(int point) {
        
        // Bucket edges for points under 300.
        int[] arrayPoint = {20, 40, 60, 80, 100, 120, 150, 200, 250, 300 }; 

        int startPoint = 0;
        int endPoint = arrayPoint[0];

        if (point < 300) {

            // Takes the first pair that encloses the point, edges included, so 45 gives 40..60. A
            // point of 40 gives 20..40, because that pair is tried first. A point under 20, such
            // as 10, matches nothing and keeps 0..20.
            for (int i=0; i< arrayPoint.Length - 1; i++) {
                if (arrayPoint[i] <= point && arrayPoint[i + 1] >= point) {
                    startPoint = arrayPoint[i];
                    endPoint = arrayPoint[i + 1];
                    break;
                }
            }

            if (point > arrayPoint[arrayPoint.Length - 1]) {
                startPoint = arrayPoint[arrayPoint.Length - 1];
                endPoint = 0;
            }
        
        } else {
            // From 300 up, buckets are 100 wide: 345 gives 300..400, which becomes
            // POINT_00300_00400.
            startPoint = (point / 100) * 100;
            endPoint = startPoint + 100;
        }
   
        // D5 zero-pads each bound to five digits, so 40 becomes 00040.
        string evtName = string.Format("POINT_{0:D5}_{1:D5}", startPoint, endPoint);
        LogEvent(evtName);
    }

    public static void LogEventRoadScore(int score) {
        string evtName = string.Format("ROAD_{0:D4}", score);
        LogEvent(evtName);
    }

    public static void LogEventRevive(int track) {
        string evtName = string.Format("REVIVE_ROAD{0:D4}", track);
        LogEvent(evtName);
    }

    public static void LogEventRevive() {
        string evtName = string.Format("REVIVE");
        LogEvent(evtName);
    }


    public static void LogEventChallengeBegin(string modeName, int stageId) {
        // Mode CLASSIC and stage 7 give CLASSIC_007_BEGIN; the complete, fail and revive helpers
        // differ only in suffix.
        string evtName = string.Format("{0}_{1:D3}_BEGIN", modeName, stageId);
        LogEvent(evtName);
    }

    public static void LogEventChallengeComplete(string modeName, int stageId) {
        string evtName = string.Format("{0}_{1:D3}_COMPLETE", modeName, stageId);
        LogEvent(evtName);
    }

    public static void LogEventChallengeFail(string modeName, int stageId) {
        string evtName = string.Format("{0}_{1:D3}_FAIL", modeName, stageId);
        LogEvent(evtName);
    }

    public static void LogEventChallengeRevive(string modeName, int stageId) {
        string evtName = string.Format("{0}_{1:D3}_REVIVE", modeName, stageId);
        LogEvent(evtName);
    }

    public static void LogEventRaceSkip(int stageId) {
        string evtName = string.Format("RACE_SKIP_{0:D3}", stageId);
        LogEvent(evtName);
    }


    public void AddPopup(MsgBox popup) {
        popupList.Add(popup);
    }

    public bool ClosePopup() {

        // Returns false when no popup is open.
        if (popupList.Count == 0) return false;

        // The entry leaves the list before OnNo runs, so the list no longer holds it during that
        // call.
        MsgBox msgPopup = popupList[popupList.Count-1] as MsgBox;
        popupList.RemoveAt(popupList.Count-1);
        
        msgPopup.OnNo();

        return true;
    }

    public void IncreaseGameStat(string name, int point=1) {
        // Read, add, write back. point defaults to 1 and is added as given.
        int val = PlayerPrefs.GetInt(name, 0);
        val += point;
        PlayerPrefs.SetInt(name, val);
        dcUtil.Log(string.Format("{0}={1}", name, val));
    }

    public void IncreaseGameStatPlayDay() {
        string prevDay = PlayerPrefs.GetString(GameInfo.STAT_PLAYDAYSTIMESTAMP, string.Empty);
        // Uses the local date as text, and equal text means the same day, so the count rises at
        // most once per day. Only the last day is stored, so playing on days A, B, then A again
        // counts three.
        string curDay = System.DateTime.Now.ToString("MM/dd/yyyy");

        if (prevDay.CompareTo(curDay) == 0) return;
        
        IncreaseGameStat(GameInfo.STAT_PLAYDAYS, 1);
        PlayerPrefs.SetString(GameInfo.STAT_PLAYDAYSTIMESTAMP, curDay);
        
        dcUtil.Log(curDay);
    }

    public bool IsAchievedGameStat(string name, int count) {
        int val = PlayerPrefs.GetInt(name, 0);

        if (val >= count) return true;

        return false;
    }

    public int GetAchieveGameStat(string name) {
        return PlayerPrefs.GetInt(name, 0);
    }

    // for Achievement
    public int GetAchieveGameStat(int type) {

        // Unknown types leave count at 0. MAXTRACK reads BestScore, DAY_NUMS and DAILY share the
        // play-day counter, and the mode managers supply their own clear counts.
        int count = 0;
        
        switch (type) {
        case (int) AchievementType.ACHIEVE_MAXTRACK: 
            {
                count = BestScore;
            }
            break;
        case (int) AchievementType.ACHIEVE_PLAYCOUNT:
            {
                count = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(GameInfo.STAT_PLAYGAMES);
            }
            break;
        case (int) AchievementType.ACHIEVE_COMPLETE_NUMS:
            {
                count = MonoSingleton<ClassicManager>.Instance.GetClearCount();
            }
            break;
        case (int) AchievementType.ACHIEVE_DAY_NUMS:
        case (int) AchievementType.ACHIEVE_DAILY:
            {
                count = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(GameInfo.STAT_PLAYDAYS);
            }
            break;
        case (int) AchievementType.ACHIEVE_REVIVE:
            {
                count = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(GameInfo.STAT_USEREVIVE);
            }
            break;
        case (int) AchievementType.ACHIEVE_SKIN:
            {
                count = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(GameInfo.STAT_UNLOCKSKIN);
            }
            break;

        case (int) AchievementType.ACHIEVE_SPEED:
            {
                count = MonoSingleton<SpeedManager>.Instance.GetClearCount();
            }
            break;
        
        case (int) AchievementType.ACHIEVE_RACE:
            {
                count = MonoSingleton<RaceManager>.Instance.GetClearCount();
            }
            break;
        }
        
        return count;
    }
}

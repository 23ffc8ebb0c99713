using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Common flow of the stage challenges (classic, speed, word, two-track): start a stage, run it
/// against its target and time limit, save the clear, fail, revive and go back to the challenges
/// screen. Clears are saved by the info ("{MODE}_CLEAR_{id}"); the highest stage seen on the mode's
/// page is saved under "{MODE}_SHOWED".
/// </summary>
public abstract class ChallengeModeManager<T, TInfo> : MonoSingleton<T>
    where T : MonoBehaviour
    where TInfo : ChallengeStageInfo
{
    // Seconds a revive adds to a timed stage (shown on the fail screen).
    public const int REVIVE_SEC = 10;

    public int curStageId;
    public TInfo curInfo;
    public bool bComplete;

    protected float remainTime;

    protected abstract GameMode Mode { get; }
    protected abstract Dictionary<int, TInfo> Table { get; }

    public TInfo GetInfo(int id)
    {
        if (!Table.ContainsKey(id))
            return null;
        return Table[id];
    }

    public virtual void StartMission(int id)
    {
        GameLogic.gameMode = Mode;
        curStageId = id;
        curInfo = GetInfo(id);
        bComplete = false;
        remainTime = curInfo.time;

        // The roads are built after the mode and stage are set, since StageManager reads both.
        MonoSingleton<StageManager>.Instance.Init();
        MonoSingleton<StageManager>.Instance.Generate(1);
        MonoSingleton<StageManager>.Instance.ChangeOriginSize();

        GameInfo.LogEventChallengeBegin(Mode.ToString(), id);
    }

    public void OnStart()
    {
        MonoSingleton<UI>.Instance.challengeReady.gameObject.SetActive(false);
        MonoSingleton<GameController>.Instance.gamestateReady.End();
    }

    public virtual void SetSpeed()
    {
        Player.Instance.SetNormalSpeed();
    }

    /// <summary>
    /// Carries the ball from the origin onto the first road as in endless mode; the later roads are
    /// reached through their level jumps.
    /// </summary>
    public void OnEndReached()
    {
        MonoSingleton<GameLogic>.Instance.OnEndReachedOnEndless();
    }

    /// <summary>
    /// Runs every physics step while the ball is alive.
    /// </summary>
    public virtual void CheckSuccess()
    {
        if (bComplete)
            return;

        if (IsGoalReached())
        {
            Complete();
            return;
        }

        if (curInfo.time > 0)
        {
            remainTime -= Time.deltaTime;
            if (remainTime <= 0f)
            {
                remainTime = 0f;
                ShowTime();
                // Time out ends the run like a death, without the splash.
                MonoSingleton<GameLogic>.Instance.Dead(false);
                return;
            }
            ShowTime();
        }
    }

    protected virtual bool IsGoalReached()
    {
        return MonoSingleton<GameInfo>.Instance.Score >= curInfo.value;
    }

    /// <summary>
    /// Shows remainTime on the mode's HUD; modes without a timer show nothing.
    /// </summary>
    protected virtual void ShowTime()
    {
    }

    /// <summary>
    /// The mode's clear counter in GameInfo, or null when the mode keeps none.
    /// </summary>
    protected virtual string ClearStat
    {
        get { return null; }
    }

    void Complete()
    {
        bComplete = true;
        // The ball brakes for about a second; nothing on the road may end the run meanwhile.
        Player.Instance.IsInvincible = true;
        Player.Instance.BreakMove();

        MonoSingleton<UI>.Instance.ingame.ShowChallengeGreat(Player.Instance.sphere.transform.position);
        Player.Instance.ShowChallengeCompleteFx();
        MonoSingleton<UI>.Instance.challengeComplete.Show();

        // A cleared stage does not reopen its popup on the challenges screen.
        UIChallenge.prevStageId = 0;

        curInfo.SetCleared();
        GameInfo.LogEventChallengeComplete(Mode.ToString(), curStageId);
        if (ClearStat != null)
            MonoSingleton<GameInfo>.Instance.IncreaseGameStat(ClearStat, 1);
    }

    public void OnFail()
    {
        MonoSingleton<UI>.Instance.challengeFail.Show();

        var textPlusSec = MonoSingleton<UI>.Instance.challengeFail.textPlusSec;
        textPlusSec.gameObject.SetActive(curInfo.time > 0);
        textPlusSec.text = string.Format("+{0} SEC", REVIVE_SEC);

        GameInfo.LogEventChallengeFail(Mode.ToString(), curStageId);
    }

    public void OnRevive()
    {
        if (curInfo.time > 0)
            remainTime += REVIVE_SEC;

        GameInfo.LogEventChallengeRevive(Mode.ToString(), curStageId);
    }

    public void OnGoMain()
    {
        GameController.bShowChallenge = true;
        MonoSingleton<GameController>.Instance.gamestateEnd.OnGoMain();
    }

    public int GetTableCount()
    {
        return Table.Count;
    }

    public int GetClearCount()
    {
        int count = 0;
        foreach (var t in Table)
        {
            if (t.Value.IsCleared())
                ++count;
        }
        return count;
    }

    /// <summary>
    /// Stage 1 is open from the start and every other stage once the stage before it is cleared;
    /// returns the highest open stage.
    /// </summary>
    int GetLastOpenStage()
    {
        int last = 1;
        for (int id = 2; id <= Table.Count; id++)
        {
            if (GetInfo(id - 1).IsCleared())
                last = id;
        }
        return last;
    }

    /// <summary>
    /// A stage is new while it is open and the mode's page has not been seen since it opened.
    /// </summary>
    public bool HasNewStage()
    {
        return GetLastOpenStage() > PlayerPrefs.GetInt(string.Format("{0}_SHOWED", Mode), 0);
    }

    public void SetShowedStage()
    {
        PlayerPrefs.SetInt(string.Format("{0}_SHOWED", Mode), GetLastOpenStage());
    }
}

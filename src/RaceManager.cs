using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;

/// <summary>
/// Race mode: the ball races AI balls over the track's laps, one race road a lap; reaching the
/// track's goal rank unlocks the next track (GameInfo.RaceLevel).
/// </summary>
public class RaceManager : MonoSingleton<RaceManager>
{
    private static List<RaceInfo> table;

    // Start lanes of the rivals; the ball keeps the middle.
    private static readonly float[] aiLanes = { -2.4f, 2.4f, -1.2f };

    public AI aiPrefab;

    public RaceInfo curInfo;
    public bool bComplete;
    public List<AI> aiList = new List<AI>();

    /// <summary>
    /// The race roads in the order GetNextMap handed them out. The ball and every AI ride them by
    /// their own index, so a rival ahead never takes a road from the ball.
    /// </summary>
    public List<SplineComputer> raceRoads = new List<SplineComputer>();

    /// <summary>
    /// The saved track; past the last track the last one is raced again.
    /// </summary>
    public int curStageId
    {
        get
        {
            int level = MonoSingleton<GameInfo>.Instance.RaceLevel;
            return level > GetTableCount() ? GetTableCount() : level;
        }
    }

    static RaceManager()
    {
        // key, goal rank, laps
        List<RaceInfo> temp = new List<RaceInfo>();
        temp.Add(new RaceInfo( 1, 3, 2));
        temp.Add(new RaceInfo( 2, 3, 2));
        temp.Add(new RaceInfo( 3, 3, 2));
        temp.Add(new RaceInfo( 4, 3, 2));
        temp.Add(new RaceInfo( 5, 3, 2));
        temp.Add(new RaceInfo( 6, 2, 2));
        temp.Add(new RaceInfo( 7, 2, 2));
        temp.Add(new RaceInfo( 8, 2, 2));
        temp.Add(new RaceInfo( 9, 2, 2));
        temp.Add(new RaceInfo(10, 2, 2));
        temp.Add(new RaceInfo(11, 2, 3));
        temp.Add(new RaceInfo(12, 2, 3));
        temp.Add(new RaceInfo(13, 2, 3));
        temp.Add(new RaceInfo(14, 2, 3));
        temp.Add(new RaceInfo(15, 2, 3));
        temp.Add(new RaceInfo(16, 1, 3));
        temp.Add(new RaceInfo(17, 1, 3));
        temp.Add(new RaceInfo(18, 1, 3));
        temp.Add(new RaceInfo(19, 1, 3));
        temp.Add(new RaceInfo(20, 1, 3));
        temp.Add(new RaceInfo(21, 1, 4));
        temp.Add(new RaceInfo(22, 1, 4));
        temp.Add(new RaceInfo(23, 1, 4));
        temp.Add(new RaceInfo(24, 1, 4));
        temp.Add(new RaceInfo(25, 1, 4));
        temp.Add(new RaceInfo(26, 1, 5));
        temp.Add(new RaceInfo(27, 1, 5));
        temp.Add(new RaceInfo(28, 1, 5));
        temp.Add(new RaceInfo(29, 1, 5));
        temp.Add(new RaceInfo(30, 1, 5));
        table = temp;
    }

    public RaceInfo GetInfo(int id)
    {
        return table[id - 1];
    }

    public int GetTableCount()
    {
        return table.Count;
    }

    public int GetClearCount()
    {
        return MonoSingleton<GameInfo>.Instance.RaceLevel - 1;
    }

    public bool IsLastStageCleared()
    {
        return MonoSingleton<GameInfo>.Instance.RaceLevel > GetTableCount();
    }

    public void StartMission(int id)
    {
        // Reaching the ball first caches Player.Instance, so its lookup never lands on an AI.
        Player.Instance.scoreType = Player.ScoreType.RANK;

        GameLogic.gameMode = GameMode.RACE;
        curInfo = GetInfo(id);
        bComplete = false;

        MonoSingleton<GameInfo>.Instance.RacePlayCount++;

        MonoSingleton<StageManager>.Instance.Init();
        MonoSingleton<StageManager>.Instance.Generate(curInfo.laps);
        MonoSingleton<StageManager>.Instance.ChangeOriginSize();

        raceRoads.Clear();
        for (int i = 0; i < curInfo.laps; i++)
        {
            raceRoads.Add(MonoSingleton<StageManager>.Instance.GetNextMap());
        }

        MakeAIList();

        GameInfo.LogEventChallengeBegin("RACE", curInfo.key);
    }

    void MakeAIList()
    {
        int skinId = MonoSingleton<SkinManager>.Instance.skinId;
        List<int> skins = SkinManager.aiSkinList[skinId].FindAll(id => id != skinId);

        for (int i = 0; i < aiLanes.Length; i++)
        {
            AI ai = Instantiate(aiPrefab);
            // From a little slower than the ball to a little faster, all faster on later tracks; the
            // fastest stays within reach of a ball that takes the dash of every lap.
            float speedRate = 0.93f + 0.04f * i + 0.0005f * (curInfo.key - 1);
            ai.Init(skins[i], aiLanes[i], speedRate);
            aiList.Add(ai);
        }
    }

    public void ClearAIList()
    {
        foreach (AI ai in aiList)
        {
            Destroy(ai.gameObject);
        }

        aiList.Clear();
    }

    public void OnStart()
    {
        MonoSingleton<UI>.Instance.challengeReady.gameObject.SetActive(false);
        MonoSingleton<GameController>.Instance.gamestateReady.End();
    }

    /// <summary>
    /// The rivals set off with the ball, here and again after a revive.
    /// </summary>
    public void SetSpeed()
    {
        Player.Instance.SetNormalSpeed();

        foreach (AI ai in aiList)
        {
            ai.SetRaceSpeed();
        }
    }

    public void OnEndReached()
    {
        Player.Instance.spline.onEndReached += () =>
        {
            if (bComplete)
                return;

            Player player = Player.Instance;

            // Track is the index of the next race road: 0 at the end of the origin.
            if (player.Track < raceRoads.Count)
            {
                player.spline.computer = raceRoads[player.Track];
                player.spline.Restart();
                player.LevelUp();

                MonoSingleton<UI>.Instance.ingame.ShowLap(player.Track == raceRoads.Count);
            }
            else
            {
                FinishRace();
            }
        };
    }

    void FinishRace()
    {
        bComplete = true;

        // Rivals level with the ball at the line crossed it first.
        float progress = Player.Instance.GetCurrentRaceProgress();
        int rank = 1;
        foreach (AI ai in aiList)
        {
            if (ai.GetCurrentRaceProgress() >= progress)
                rank++;
        }
        Player.Instance.SetRank(rank);

        Player.Instance.BreakMove(() =>
        {
            if (rank <= curInfo.value)
            {
                GameInfo.LogEventChallengeComplete("RACE", curInfo.key);
                MonoSingleton<GameInfo>.Instance.RaceLevel = curInfo.key + 1;
                MonoSingleton<UI>.Instance.challengeComplete.ShowRaceComplete();
            }
            else
            {
                GameInfo.LogEventChallengeFail("RACE", curInfo.key);
                MonoSingleton<UI>.Instance.challengeComplete.ShowRaceFailOnComplete();
            }
        });
    }

    /// <summary>
    /// Ranks the ball and the rivals by progress; racers level with each other share a rank.
    /// </summary>
    public void CheckSuccess()
    {
        if (bComplete)
            return;

        Player.Instance.SetRank(GetRank(Player.Instance));

        foreach (AI ai in aiList)
        {
            ai.SetRank(GetRank(ai));
        }
    }

    int GetRank(Player racer)
    {
        float progress = racer.GetCurrentRaceProgress();
        int rank = 1;

        if (racer != Player.Instance && Player.Instance.GetCurrentRaceProgress() > progress)
            rank++;

        foreach (AI ai in aiList)
        {
            if (ai != racer && ai.GetCurrentRaceProgress() > progress)
                rank++;
        }

        return rank;
    }

    /// <summary>
    /// The rivals wait while the ball is down.
    /// </summary>
    public void OnDead()
    {
        foreach (AI ai in aiList)
        {
            ai.Stop();
        }
    }

    public void OnFail()
    {
        MonoSingleton<UI>.Instance.challengeFail.ShowRace();
        GameInfo.LogEventChallengeFail("RACE", curInfo.key);
    }

    public void OnRevive()
    {
        GameInfo.LogEventChallengeRevive("RACE", curInfo.key);
    }

    public void OnGoMain()
    {
        MonoSingleton<GameController>.Instance.gamestateEnd.OnGoMain();
    }

    /// <summary>
    /// After a race: the reloaded scene starts the saved track at once (a retry, or the next track
    /// after a win), or shows the ready screen once the last track is cleared.
    /// </summary>
    public void OnTapToContinue()
    {
        GameController.bBeginRaceImmediately = !IsLastStageCleared();
        MonoSingleton<GameController>.Instance.gamestateEnd.OnGoMain();
    }

    /// <summary>
    /// Skip button of the race result: a watched rewarded video clears the track and goes on.
    /// </summary>
    public void OnSkipTrack()
    {
        VoodooSauce.ShowRewardedVideo(isComplete =>
        {
            if (!isComplete)
                return;

            GameInfo.LogEventRaceSkip(curInfo.key);
            MonoSingleton<GameInfo>.Instance.RaceLevel = curInfo.key + 1;

            // The video was the ad; no interstitial on the way out.
            MonoSingleton<GameInfo>.Instance.ForceNoAds = true;
            OnTapToContinue();
        });
    }
}

/*
 * Routes game events to the manager for the current mode, which is held in the static gameMode.
 * Each dispatcher switches on the mode and calls the matching manager, and a mode with no case
 * does nothing. ENDLESS is handled inline for end-of-track, speed and death, and is ignored by the
 * challenge calls. GetInfo, StartMission, GetTableCount and GetClearCount take the mode as a
 * parameter instead of reading gameMode. The endless loop hooks the player's spline end event so
 * it generates the next stage and restarts the spline on it.
 */
using UnityEngine;
using Dreamteck.Splines;


public class GameLogic : MonoSingleton<GameLogic> {
	
	/// <summary>
	/// Static, so it outlives scene reloads; GameController.Start sets it back to ENDLESS.
	/// </summary>
	public static GameMode gameMode = GameMode.ENDLESS;
    
    public void SetOnEndReached()
    {
        // For ENDLESS this subscribes a handler rather than handling an end directly.
        switch(gameMode) {
        case GameMode.ENDLESS:
            OnEndReachedOnEndless();
            break;
        case GameMode.CLASSIC:
            MonoSingleton<ClassicManager>.Instance.OnEndReached();
            break;
        case GameMode.SPEED:
            MonoSingleton<SpeedManager>.Instance.OnEndReached();
            break;
        case GameMode.RACE:
            MonoSingleton<RaceManager>.Instance.OnEndReached();
            break;
        case GameMode.WORD:
            MonoSingleton<WordManager>.Instance.OnEndReached();
            break;
        case GameMode.TWOTRACK:
            MonoSingleton<TwoTrackManager>.Instance.OnEndReached();
            break;
        }
    }
    
    public void SetSpeed()
    {
        switch(gameMode) {
        case GameMode.ENDLESS:
            SetSpeedOnEndless();
            break;
        case GameMode.CLASSIC:
            MonoSingleton<ClassicManager>.Instance.SetSpeed();
            break;
        case GameMode.SPEED:
            // SPEED, RACE and WORD clear the player's speed-up sequence before their manager sets
            // speed; CLASSIC and TWOTRACK do not.
            Player.Instance.ClearSpeedUpSeq();
            MonoSingleton<SpeedManager>.Instance.SetSpeed();
            break;
        case GameMode.RACE:
            Player.Instance.ClearSpeedUpSeq();
            MonoSingleton<RaceManager>.Instance.SetSpeed();
            break;
        case GameMode.WORD:
            Player.Instance.ClearSpeedUpSeq();
            MonoSingleton<WordManager>.Instance.SetSpeed();
            break;
        case GameMode.TWOTRACK:
            MonoSingleton<TwoTrackManager>.Instance.SetSpeed();
            break;
        }
    }

    public void Dead(bool bShowPlayerSplash)
    {
        switch (gameMode)
        {
            // Every mode kills the player. CLASSIC, SPEED, WORD and TWOTRACK then store their
            // current stage in UIChallenge.prevStageId, while RACE calls RaceManager.OnDead
            // instead.
            case GameMode.ENDLESS:
				Player.Instance.Dead(bShowPlayerSplash);
                break;
            case GameMode.CLASSIC:
                Player.Instance.Dead(bShowPlayerSplash);
                UIChallenge.prevStageId = MonoSingleton<ClassicManager>.Instance.curStageId;
                break;
            case GameMode.SPEED:
                Player.Instance.Dead(bShowPlayerSplash);
                UIChallenge.prevStageId = MonoSingleton<SpeedManager>.Instance.curStageId;
                break;
            case GameMode.RACE:
                Player.Instance.Dead(bShowPlayerSplash);
                MonoSingleton<RaceManager>.Instance.OnDead();
                break;
            case GameMode.WORD:
                Player.Instance.Dead(bShowPlayerSplash);
                UIChallenge.prevStageId = MonoSingleton<WordManager>.Instance.curStageId;
                break;
            case GameMode.TWOTRACK:
                Player.Instance.Dead(bShowPlayerSplash);
                UIChallenge.prevStageId = MonoSingleton<TwoTrackManager>.Instance.curStageId;
                break;
        }

    }

    public void CheckSuccess()
    {
        // ENDLESS has no success check, so the call has no effect.
        switch(gameMode) {
        case GameMode.CLASSIC:
            MonoSingleton<ClassicManager>.Instance.CheckSuccess();
            break;
        case GameMode.SPEED:
            MonoSingleton<SpeedManager>.Instance.CheckSuccess();
            break;
        case GameMode.RACE:
            MonoSingleton<RaceManager>.Instance.CheckSuccess();
            break;
        case GameMode.WORD:
            MonoSingleton<WordManager>.Instance.CheckSuccess();
            break;
        case GameMode.TWOTRACK:
            MonoSingleton<TwoTrackManager>.Instance.CheckSuccess();
            break;
        }
    }
    
    public void OnEndReachedOnEndless()
    {
        // Each call adds one more handler, and every handler added runs at each spline end;
        // nothing here removes them.
        Player.Instance.spline.onEndReached += () =>  {

            // Only track 0 advances. One stage is generated, the spline moves onto the next map
            // and restarts, then the level and the track display update.
            if (Player.Instance.Track == 0) {
                dcUtil.Log("spline.onEndReached");

                MonoSingleton<StageManager>.Instance.Generate(1);
                Player.Instance.spline.computer = MonoSingleton<StageManager>.Instance.GetNextMap();

                Player.Instance.spline.Restart();

                Player.Instance.LevelUp();
                MonoSingleton<UI>.Instance.ingame.ShowTrack();

                // The minimap is set only when the new map object has a Map component.
                Map map = Player.Instance.spline.computer.GetComponent<Map>();
                if (map) map.SetMiniMap();
                
            }
        };
    }
    
    public void SetSpeedOnEndless()
    {
        // Before a continue the player gets normal speed; after one, the current speed is kept.
        if (!Player.Instance.UsedContinue) {
            Player.Instance.SetNormalSpeed();
        } else {
            Player.Instance.SetCurrentSpeed();
        }
    }

    public ChallengeInfo GetInfo(GameMode mode, int id)
	{
		// ENDLESS and any mode without a case return null.
		switch (mode) {
		case GameMode.CLASSIC:
			return MonoSingleton<ClassicManager>.Instance.GetInfo(id);
		case GameMode.SPEED:
			return MonoSingleton<SpeedManager>.Instance.GetInfo(id);
		case GameMode.RACE:
			return MonoSingleton<RaceManager>.Instance.GetInfo(id);
        case GameMode.WORD:
            return MonoSingleton<WordManager>.Instance.GetInfo(id);
        case GameMode.TWOTRACK:
            return MonoSingleton<TwoTrackManager>.Instance.GetInfo(id);
        }

		return null;
	}

    public void StartMission(GameMode mode, int id)
    {
        // Only dispatches; gameMode is not changed here.
        switch (mode)
        {
            case GameMode.CLASSIC:
                MonoSingleton<ClassicManager>.Instance.StartMission(id);
                break;
            case GameMode.SPEED:
                MonoSingleton<SpeedManager>.Instance.StartMission(id);
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.StartMission(id);
                break;
            case GameMode.WORD:
                MonoSingleton<WordManager>.Instance.StartMission(id);
                break;
            case GameMode.TWOTRACK:
                MonoSingleton<TwoTrackManager>.Instance.StartMission(id);
                break;
        }
    }

    public void OnStart()
    {
        switch (gameMode)
        {
            case GameMode.CLASSIC:
                MonoSingleton<ClassicManager>.Instance.OnStart();
                break;
            case GameMode.SPEED:
                MonoSingleton<SpeedManager>.Instance.OnStart();
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.OnStart();
                break;
            case GameMode.WORD:
                MonoSingleton<WordManager>.Instance.OnStart();
                break;
            case GameMode.TWOTRACK:
                MonoSingleton<TwoTrackManager>.Instance.OnStart();
                break;
        }
    }

    public void OnTapToContinue()
    {
        // ENDLESS ignores the tap, RACE continues the race, and every other mode goes back to main
        // through OnGoMain.
        switch (gameMode)
        {
            case GameMode.ENDLESS:
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.OnTapToContinue();
                break;
            default:
                OnGoMain();
                break;
        }
    }

    public void OnGoMain()
    {
        switch (gameMode)
        {
            case GameMode.CLASSIC:
                MonoSingleton<ClassicManager>.Instance.OnGoMain();
                break;
            case GameMode.SPEED:
                MonoSingleton<SpeedManager>.Instance.OnGoMain();
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.OnGoMain();
                break;
            case GameMode.WORD:
                MonoSingleton<WordManager>.Instance.OnGoMain();
                break;
            case GameMode.TWOTRACK:
                MonoSingleton<TwoTrackManager>.Instance.OnGoMain();
                break;
        }
    }

    public int GetTableCount(GameMode mode)
    {
        // Returns 0 for ENDLESS and for any mode without a case, as GetClearCount does.
        switch (mode)
        {
            case GameMode.CLASSIC:
                return MonoSingleton<ClassicManager>.Instance.GetTableCount();
            case GameMode.SPEED:
                return MonoSingleton<SpeedManager>.Instance.GetTableCount();
            case GameMode.RACE:
                return MonoSingleton<RaceManager>.Instance.GetTableCount();
            case GameMode.WORD:
                return MonoSingleton<WordManager>.Instance.GetTableCount();
            case GameMode.TWOTRACK:
                return MonoSingleton<TwoTrackManager>.Instance.GetTableCount();
        }

        return 0;
    }

    public int GetClearCount(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.CLASSIC:
                return MonoSingleton<ClassicManager>.Instance.GetClearCount();
            case GameMode.SPEED:
                return MonoSingleton<SpeedManager>.Instance.GetClearCount();
            case GameMode.RACE:
                return MonoSingleton<RaceManager>.Instance.GetClearCount();
            case GameMode.WORD:
                return MonoSingleton<WordManager>.Instance.GetClearCount();
            case GameMode.TWOTRACK:
                return MonoSingleton<TwoTrackManager>.Instance.GetClearCount();
        }

        return 0;
    }

    public int GetChallengeTableCount()
    {
        // Sums only the classic, speed and word tables, so race and two-track stages are not
        // counted; GetChallengeClearCount uses the same three managers.
        int count = 0;

        count += MonoSingleton<ClassicManager>.Instance.GetTableCount();
        count += MonoSingleton<SpeedManager>.Instance.GetTableCount();
        count += MonoSingleton<WordManager>.Instance.GetTableCount();

        return count;
    }

    public int GetChallengeClearCount()
    {
        int count = 0;

        count += MonoSingleton<ClassicManager>.Instance.GetClearCount();
        count += MonoSingleton<SpeedManager>.Instance.GetClearCount();
        count += MonoSingleton<WordManager>.Instance.GetClearCount();

        return count;
    }

    public bool HasNewChallenge()
    {
        // Stops at the first manager that reports a new stage, checking classic, then speed, then
        // word.
        if (MonoSingleton<ClassicManager>.Instance.HasNewStage()) {
            return true;
        }
        if (MonoSingleton<SpeedManager>.Instance.HasNewStage()) {
            return true;
        }
        if (MonoSingleton<WordManager>.Instance.HasNewStage()) {
            return true;
        }
        return false;
    }

    public float GetRoadWidth() {

        // RACE and TWOTRACK have their own widths; every other mode uses 1.8.
        switch (gameMode) {
        case GameMode.RACE: return 3.5f;
        case GameMode.TWOTRACK: return 1.1f;
        }

        return 1.8f;
    }

}

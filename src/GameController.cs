/*
 * Sets up the app when the scene starts and picks which game state runs first. Awake fixes device
 * settings. Start then builds the first endless stage and fetches the three state components from
 * this object. Guided by static flags, it either begins the ready state, jumps through it into
 * play, or starts a race. Static timers count time since launch and the ad cool-down, and a
 * DOTween sequence shows the banner once after 15 seconds. FindPlayer maps a sphere object back to
 * the player or an AI racer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class GameController : MonoSingleton<GameController> {

    public enum State : int {
            READY       = 0,
            PLAYING     = 1,
            END         = 2  
    };

    /// <summary>
    /// Starts as READY, the enum's 0 value. It changes only through SetGameState and the ready path
    /// of Start.
    /// </summary>
    private State state;

	public bool IsReady() { return state == State.READY; }
    public bool IsPlaying() { return state == State.PLAYING; }
    public bool IsEnd() { return state == State.END; }
    
    public void SetGameState(State s)
    {
        state = s;
    }
    
    [HideInInspector()] public GameState gamestateReady;
    [HideInInspector()] public GameStateInGame gamestateInGame;
    [HideInInspector()] public GameStateEnd gamestateEnd;

    private GameState curGameState;
	
    public static bool bBeginImmediately = false;
    public static bool bBeginRaceImmediately = false;
    public static bool bShowChallenge = false;

    public static float fElapsedTimeAfterLaunch = 0f;
    public static float fCoolTimeForAds = 0f;
    private Sequence seqBanner;
    // Use this for initialization
	
    private void Awake()
    {
        Screen.sleepTimeout = (int) SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;
    }

    void Start() {        
        Time.timeScale = 1f;

        SetDragThreshold();
        MonoSingleton<ObjectManager>.Instance.HideAll();

        // PlayCount is static and starts at 0, so the play-day counter updates only if PlayCount
        // was raised earlier in this process.
        if (GameInfo.PlayCount > 0) MonoSingleton<GameInfo>.Instance.IncreaseGameStatPlayDay();

        UpdateGuideArrow();

        // Without a StageManager, Start stops here: no state components are fetched, no state
        // begins and no banner timer starts.
        if (MonoSingleton<StageManager>.Instance == null) return;

        dcUtil.Log("GameController::Start");

        GameLogic.gameMode = GameMode.ENDLESS;

        MonoSingleton<StageManager>.Instance.Init();
        MonoSingleton<StageManager>.Instance.Generate(1);
        MonoSingleton<StageManager>.Instance.ChangeOriginSize();

		gamestateReady = GetComponent<GameStateReady>();
		gamestateInGame = GetComponent<GameStateInGame>();
		gamestateEnd = GetComponent<GameStateEnd>();

        // Ending the ready state begins its nextState, so play starts without the ready screen;
        // the state field is left as it was.
        if (bBeginImmediately) {
            curGameState = gamestateInGame;
            gamestateReady.End();
        } 
        else if (bBeginRaceImmediately) {
            // Cleared first so the race start happens only on this load.
            bBeginRaceImmediately = false;
            MonoSingleton<UI>.Instance.ready.OnRace(false);
        } else {
    		curGameState = gamestateReady;
	    	curGameState.Begin();
            state = State.READY;
        }

        PerformShowBannerTimer();
    }

    private void SetDragThreshold()
    {
        GameObject obj = GameObject.Find("EventSystem");
        if (obj)
        {
            EventSystem eventSystem = obj.GetComponent<EventSystem>();
            if (eventSystem != null)
            {
                const float inchToMM = 2.54f;   // 1inch = 2.54cm
                const float dragThresholdCM = 0.4f;
                // Pixels for 0.4 cm are 0.4 * dpi / 2.54, so 254 dpi gives 40 px; a dpi of 0 gives
                // a threshold of 0.
                eventSystem.pixelDragThreshold = (int) (dragThresholdCM * Screen.dpi / inchToMM);
            }
        }
    }


    private void UpdateGuideArrow()
    {
        // The counter goes 0, 1, 2, 3, 4 and then stays at 4, because only stored values up to 3
        // are incremented.
        int val = PlayerPrefs.GetInt("ShowGuideArrow", 0);
        // 3회 이상 플레이하면 MyRace 화살표 표시 안함
        if (val <= 3) {
            PlayerPrefs.SetInt("ShowGuideArrow", val + 1);
        }
    }

    void Update()
    {
        fElapsedTimeAfterLaunch += Time.deltaTime;
        // After the first 30 seconds, every frame adds its delta to the ad cool-down. Both fields
        // are static, and nothing here resets them.
        if (fElapsedTimeAfterLaunch >= 30) {
            fCoolTimeForAds += Time.deltaTime;
        }
    }

    
    public void PerformShowBannerTimer() {
        // Once the banner has been shown, later calls return at once; the callback sets the static
        // flag before showing it.
        if (GameInfo.ShowBanner) return;

        seqBanner = DOTween.Sequence().AppendInterval(15f).AppendCallback( ()=> { 
            GameInfo.ShowBanner = true;
            VoodooSauce.ShowBanner();
        });
    }

    public void StopShowBannerTimer() {
        if (seqBanner != null) {
            // Killing the pending sequence stops its callback from running. The field is nulled so
            // that repeat calls do nothing.
            seqBanner.Kill();
            seqBanner = null;
        }
    }

    public Player FindPlayer(GameObject obj)
    {
        // Checks the player first, then each AI in list order, and returns null if no sphere
        // matches.
        if (Player.Instance.sphere == obj)
            return Player.Instance;     

        foreach (AI ai in MonoSingleton<RaceManager>.Instance.aiList) {
                if (ai.sphere == obj) 
                    return ai;
        }

        return null;
    }

}

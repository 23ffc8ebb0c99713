/*
 * Game state for active play. Begin either shows the one-time tutorial or starts play: it shows
 * the in-game UI, sets PLAYING, applies speed and enables the player's wind and tail. End sets END
 * and moves to the end state. While playing, an app pause freezes time and opens the pause screen.
 * OnTryAgain and OnGoMain are the ways out of that screen, and both restore Time.timeScale.
 */
using UnityEngine;

public class GameStateInGame : GameState
{
    private bool bShowTutorial;

    public override void Begin()
    {
        // The tutorial appears only if this instance has not shown it and the stored
        // "SHOW_TUTORIAL" value is 0, which GetInt also returns when the key is absent. When the
        // tutorial shows, none of the play setup below runs in this call.
        bool showTutorial = !bShowTutorial && PlayerPrefs.GetInt("SHOW_TUTORIAL") == 0;
            
        if (showTutorial)
        {
            MonoSingleton<UI>.Instance.tutorial.Show();
            bShowTutorial = true;
            PlayerPrefs.SetInt("SHOW_TUTORIAL", 1);
        }
        else
        {
            MonoSingleton<UI>.Instance.ingame.Show();
            MonoSingleton<GameController>.Instance.SetGameState(GameController.State.PLAYING);
            MonoSingleton<GameLogic>.Instance.SetSpeed();
            Player.Instance.StartShowWind();
            Player.Instance.tail.SetActive(true);
        }
    }

    public override void End()
    {
        MonoSingleton<GameController>.Instance.SetGameState(GameController.State.END);
        MonoSingleton<UI>.Instance.ingame.gameObject.SetActive(false);

        Player.Instance.StopShowWind();

        nextState = MonoSingleton<GameController>.Instance.gamestateEnd;
        base.End();
    }

    /// <summary>
    /// Unity calls this with pauseStatus true when the app is paused. Each mode pauses only while
    /// playing with a live player and, outside endless mode, before the mode is complete. On
    /// resume, timeScale stays at 0 until the pause screen is dismissed.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        switch (GameLogic.gameMode)
        {
            case GameMode.ENDLESS:
                if (MonoSingleton<GameController>.Instance.IsPlaying() && Player.Instance.IsLive && pauseStatus)
                {
                    Time.timeScale = 0;
                    MonoSingleton<UI>.Instance.pause.Show();
                }
                break;
            case GameMode.SPEED:
                if (MonoSingleton<GameController>.Instance.IsPlaying() && Player.Instance.IsLive &&
                    !MonoSingleton<SpeedManager>.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    MonoSingleton<UI>.Instance.pause.Show();
                }
                break;
            case GameMode.CLASSIC:
                if (MonoSingleton<GameController>.Instance.IsPlaying() && Player.Instance.IsLive &&
                    !MonoSingleton<ClassicManager>.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    MonoSingleton<UI>.Instance.pause.Show();
                }
                break;
            case GameMode.RACE:
                if (MonoSingleton<GameController>.Instance.IsPlaying() && Player.Instance.IsLive &&
                    !MonoSingleton<RaceManager>.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    MonoSingleton<UI>.Instance.pause.Show();
                }
                break;
            case GameMode.WORD:
                if (MonoSingleton<GameController>.Instance.IsPlaying() && Player.Instance.IsLive &&
                    !MonoSingleton<WordManager>.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    MonoSingleton<UI>.Instance.pause.Show();
                }
                break;
            case GameMode.TWOTRACK:
                if (MonoSingleton<GameController>.Instance.IsPlaying() && Player.Instance.IsLive &&
                    !MonoSingleton<TwoTrackManager>.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    MonoSingleton<UI>.Instance.pause.Show();
                }
                break;
        }
    }

    /// <summary>
    /// timeScale is restored so that the end state's delayed reload, which runs on scaled time, can
    /// elapse.
    /// </summary>
    public void OnGoMain()
    {
        MonoSingleton<UI>.Instance.fade.Show();
        MonoSingleton<GameController>.Instance.gamestateEnd.OnGoMain();
        MonoSingleton<GameController>.Instance.SetGameState(GameController.State.END);
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Resumes the paused run by closing the pause screen, restoring time and clearing the
    /// grayscale effect.
    /// </summary>
    public void OnTryAgain()
    {
        MonoSingleton<UI>.Instance.pause.gameObject.SetActive(false);
        Time.timeScale = 1.0f;
        Camera.main.GetComponent<GrayScale>().ScaleAmount = 0;
    }
}

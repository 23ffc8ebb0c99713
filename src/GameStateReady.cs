/*
 * Game state for the ready screen. Begin shows the screen. End hides it, counts the play, arms the
 * stage end handler and moves to the in-game state.
 */
using UnityEngine;

public class GameStateReady : GameState
{
    /// <summary>
    /// A static, so it survives scene reloads: the first Begin after launch skips the fade-in, and
    /// later ones fade in over 0.5s.
    /// </summary>
    public static bool bShowFade = false;

    public override void Begin()
    {
        if (!bShowFade)
            bShowFade = true;
        else
            MonoSingleton<UI>.Instance.fade.In(0.5f);

        MonoSingleton<UI>.Instance.ready.gameObject.SetActive(true);
        MonoSingleton<UI>.Instance.ready.Show();

        // Cross-promotion appears only after at least one counted play.
        if (GameInfo.PlayCount > 0)
            VoodooSauce.ShowCrossPromo();

    }

    public override void End()
    {
        MonoSingleton<UI>.Instance.ready.gameObject.SetActive(false);

        nextState = MonoSingleton<GameController>.Instance.gamestateInGame;

        VoodooSauce.OnGameStarted();
        GameInfo.PlayCount++;
        // 게임 시작 횟수
        MonoSingleton<GameInfo>.Instance.IncreaseGameStat("PLAYGAMES", 1);

        MonoSingleton<GameLogic>.Instance.SetOnEndReached();
        MonoSingleton<GameController>.Instance.StopShowBannerTimer();

        // The challenge counter counts endless starts only.
        if (GameLogic.gameMode == GameMode.ENDLESS)
            GameInfo.TryChallengeCounter++;

        base.End();
    }
}

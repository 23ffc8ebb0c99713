using System.Collections.Generic;

/// <summary>
/// Word stages: the roads (StageManager.wordMaps[stage - 1]) carry the word's letters, and taking
/// them in order spells the word. Balls do not score here (Player.ScoreType.WORD).
/// </summary>
public class WordManager : ChallengeModeManager<WordManager, WordInfo>
{
    private static Dictionary<int, WordInfo> table;

    // Index of the next letter to take.
    private int wordIndex;
    // Letters whose gain effect has reached the word.
    private int gainCount;

    static WordManager()
    {
        Dictionary<int, WordInfo> temp = new Dictionary<int, WordInfo>();
        temp.Add(1, new WordInfo(1, "RED"));
        temp.Add(2, new WordInfo(2, "BALL"));
        temp.Add(3, new WordInfo(3, "COLOR"));
        table = temp;
    }

    protected override GameMode Mode { get { return GameMode.WORD; } }
    protected override Dictionary<int, WordInfo> Table { get { return table; } }

    public override void StartMission(int id)
    {
        base.StartMission(id);
        Player.Instance.scoreType = Player.ScoreType.WORD;
    }

    /// <summary>
    /// Called by a letter the ball touches; only the next letter of the word is taken.
    /// </summary>
    public void OnTakeWord(WordObject obj)
    {
        if (bComplete || wordIndex >= curInfo.word.Length)
            return;

        if (obj.character != curInfo.word[wordIndex].ToString())
            return;

        int index = wordIndex;
        wordIndex++;
        obj.gameObject.SetActive(false);

        dcUtil.PlaySound(Player.Instance.soundBall);
        dcUtil.Vibrate(VibrateLevel.Medium);
        Player.Instance.ShowGainWord(obj.character, index, () => { gainCount++; });
    }

    protected override bool IsGoalReached()
    {
        return gainCount >= curInfo.word.Length;
    }
}

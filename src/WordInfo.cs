/// <summary>
/// A word stage is won by taking the letters of word in order; value is the number of letters.
/// </summary>
public class WordInfo : ChallengeStageInfo
{
    public string word;

    public WordInfo(int _key, string _word) : base(GameMode.WORD, _key, _word.Length, 0)
    {
        word = _word;
    }

    public override string GetTitle()
    {
        return string.Format("WORD {0}", key);
    }

    public override string GetSubTitle()
    {
        return word;
    }

    public override string GetDesc()
    {
        return "Take the letters in order";
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A letter of word mode. Map copies the letter from its node onto the pooled copy; the player's
/// sphere touching it offers it to WordManager, which takes it only as the word's next letter.
/// </summary>
public class WordObject : MonoBehaviour
{
    public string character;
    public Text text;

    public void CopyObject(WordObject src)
    {
        SetCharacter(src.character);
    }

    public void SetCharacter(string c)
    {
        character = c;
        text.text = c;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != Player.Instance.sphere)
            return;

        MonoSingleton<WordManager>.Instance.OnTakeWord(this);
    }
}

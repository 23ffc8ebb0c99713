using UnityEngine;

/// <summary>
/// First-play guide. A tap hides it and begins the in-game state again, which now skips the guide.
/// </summary>
public class UITutorial : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            gameObject.SetActive(false);
            MonoSingleton<GameController>.Instance.gamestateInGame.Begin();
        }
    }
}

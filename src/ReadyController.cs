/*
 * On start, activates the fade object and loads the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReadyController : MonoBehaviour
{
    public GameObject fade;
    private void Start()
    {
        fade.SetActive(true);
        SceneManager.LoadScene("Main");
    }
}

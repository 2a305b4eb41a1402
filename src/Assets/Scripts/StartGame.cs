/*
 * Button handlers that load scene 0 or scene 1 asynchronously, by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour
{
    public void PlayGame()
    {
        SceneManager.LoadSceneAsync(1);
    }
    public void Mainmenu()
    {
        SceneManager.LoadSceneAsync(0);
    }
}

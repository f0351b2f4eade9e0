using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The main menu's buttons: a new game starts with the intro in the city; continue loads the save
/// and wakes up the next morning in the apartment.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public void StartGame()
    {
        GameManager.Instance.curState = GameManager.GameState.loading;
        SceneManager.LoadScene("world01");
    }

    public void Continue()
    {
        GameManager gMan = GameManager.Instance;
        // A saved game is past the intro; with intro still set the apartment would also start
        // the first night's sleep.
        gMan.intro = false;
        gMan.curState = GameManager.GameState.loading;
        gMan.LoadGame();
        SceneManager.LoadScene("world02");
    }
}

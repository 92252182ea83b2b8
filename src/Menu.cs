using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    #region Variables
    public GameObject canvas;

    public void Play()
    {
        //Load the game scene
        SceneManager.LoadScene(1);
    }

    public void Tutorial()
    {
        SceneManager.LoadScene(2);
    }

    public void About()
    {
        SceneManager.LoadScene(3);
    }

    public void ToMenu()
    {
        //Load the main menu
        SceneManager.LoadScene(0);
        // This is reset because the game-over screen froze time, and loaded scenes keep the
        // timeScale.
        Time.timeScale = 1;
        //Play music
        FindObjectOfType<AudioManager>().Play("Ambient Music");
    }

    public void Resume()
    {
        //Resume the game
        canvas.SetActive(false);

        //Unfreeze time scale
        Time.timeScale = 1;
    }

    public void Exit()
    {
        Debug.Log("Quit");

        //Exit the application
        Application.Quit();
    }

    private void Start()
    {

        //Play music
        FindObjectOfType<AudioManager>().Play("Ambient Music");

    }
    #endregion
}

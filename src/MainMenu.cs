#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject menuPanel;
    [SerializeField]
    private GameObject helpPanel;
    [SerializeField]
    private GameObject winText;

    public void OnNewGameClicked()
    {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(1);
    }

    public void OnHelpClicked()
    {
        helpPanel.SetActive(true);
    }

    public void OnHelpBackClicked()
    {
        helpPanel.SetActive(false);
    }

    public void OnQuitClicked()
    {
#if UNITY_EDITOR
        EditorApplication.isPlaying = false;
#else
        Application.Quit();
#endif
    }

    private void Update()
    {
        
        // Reaching the goal overrides Escape handling, so the win menu cannot be toggled away.
        if (Player.instance && Player.instance.homeliness >= Player.instance.homelinessGoal)
        {
            // The timeScale check makes the win branch run once; later frames see 0 and skip it.
            if (Time.timeScale != 0.0f)
            {
                Time.timeScale = 0.0f;
                menuPanel.SetActive(true);
                Cursor.lockState = menuPanel.activeSelf ? CursorLockMode.None : CursorLockMode.Locked;

                winText.SetActive(true);
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Build index 0 is treated as the main menu scene, where Escape does nothing.
                if (SceneManager.GetActiveScene().buildIndex != 0)
                {
                    menuPanel.SetActive(!menuPanel.activeSelf);
                    // The cursor is freed while the menu is open and locked again for play.
                    Cursor.lockState = menuPanel.activeSelf ? CursorLockMode.None : CursorLockMode.Locked;

                        if (menuPanel.activeSelf)
                    {
                        // Pausing via timeScale also stops FixedUpdate physics and
                        // deltaTime-driven timers.
                        Time.timeScale = 0.0f;
                    }
                    else
                    {
                        Time.timeScale = 1.0f;
                    }
                }
            }
        }
    }
}

/*
 * Pause menu that stops time, swaps the minimap for the full map, and toggles when the Menu
 * control is pressed. It also handles quitting to the main menu with a save, and restarting the
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : Menu
{
    public GameObject pauseMenuUI;
    public GameObject menuButton;
    public GameObject mainMenu;
    public GameObject optionMenu;
    public GameObject map;
    public GameObject miniMap;

    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        map.gameObject.SetActive(false);
        menuButton.SetActive(true);
        miniMap.gameObject.SetActive(true);
        // A timeScale of 0 stops deltaTime-driven motion, so Resume must set it back to 1 for the
        // game to move again.
        Time.timeScale = 1f;
        GameManager.Instance.IsGamePaused = false;
    }

    public void SwitchMain()
    {
        mainMenu.SetActive(true);
        optionMenu.SetActive(false);
    }

    public void SwitchOption()
    {
        mainMenu.SetActive(false);
        optionMenu.SetActive(true);
    }

    public void Pause()
    {
        pauseMenuUI.SetActive(true);
        menuButton.SetActive(false);
        miniMap.gameObject.SetActive(false);
        map.gameObject.SetActive(true);
        // Pausing always opens the main page rather than the options page.
        SwitchMain();
        Time.timeScale = 0f;
        GameManager.Instance.IsGamePaused = true;
    }

    private void Update()
    {
        if (InputManager.GetMenuDown())
        {
            // While a dialogue is open the Menu control does nothing, neither pausing nor resuming.
            if (GameManager.Instance.IsGamePaused && !GameManager.Instance.IsDialogPaused)
            {
                Resume();
            }
            else
            {
                if (!GameManager.Instance.IsDialogPaused)
                {
                    Pause();
                }
            }
        }
    }

    public void QuitGame()
    {
        foreach(Partition part in GameManager.Instance.m_knownPartitions)
        {
            Debug.Log(part.name);
        }
        // Resume runs first so that timeScale is back to 1 before the scene changes.
        Resume();
        GameManager.Instance.m_gameStarted = false;
        // Player stats and the level are saved before the menu scene loads.
        SaveSystem.SavePlayer(GameManager.Instance.m_playerStats, GameManager.Instance.m_canContinue);
        SaveSystem.SaveLevel();
        SceneManager.Instance.LoadMenu();
    }

    public void Restart()
    {
        GameManager.Instance.m_gameStarted = false;
        // Tears down the current room and moves the player and camera back to the start before
        // StartGame rebuilds the run; Resume runs last to unpause.
        GameManager.Instance.m_currentRoom.DeInstantiate();
        GameManager.Instance.m_player.transform.position = Vector3.zero;
        Camera.main.transform.position = new Vector3(0, 1.6f, -10);
        GameManager.Instance.StartGame();
        Resume();
    }
}

/*
 * Persistent singleton that switches scenes. New and loaded games load the scene one build index
 * after the active one in a coroutine, wait until it is done, then hand control to
 * GameManager.Instance. The other methods load named scenes at once or quit.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneManager : MonoBehaviour
{
    public static SceneManager Instance;

    private void Awake()
    {
        // A later instance is left alive but not registered or kept across loads.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void PlayNewGame() {
        StartCoroutine(NewGame());
    }

    IEnumerator NewGame() {
        var load = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1);

        while (load.isDone == false) {
            yield return null;
        }

        // Runs only after the load finishes, so objects in the new scene have been loaded.
        GameManager.Instance.StartGame();
    }
    
    public void PlayLoadGame() {
        StartCoroutine(LoadGame());
    }

    IEnumerator LoadGame() {
        // Both save records are read before the scene changes and passed on once it has loaded.
        PlayerData playerData = SaveSystem.LoadPlayer();
        LevelData levelData = SaveSystem.LoadLevel();

        var load = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1);
        while (load.isDone == false) {
            yield return null;
        }

        GameManager.Instance.LoadGame(playerData, levelData);
    }

    public void LoadMenu() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        // Unity treats the destroyed object as null, so a SceneManager in the Menu scene can
        // register itself in Awake.
        Destroy(gameObject);
    }

    public void LoadGameOver() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameOver");
    }

    public void PlayCinematique() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Cinematiques");
    }

    public void LoadEndlessCorridor() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("EndlessCorridor");
    }

    public void QuitGame() {
        Debug.Log("Quit !");
        Application.Quit();
    }
}

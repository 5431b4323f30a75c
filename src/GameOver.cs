/*
 * Fills the game-over screen from GameManager data, showing a floor number worked out from the
 * level plus the obols, kills and rooms cleared, and its button returns to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameOver : MonoBehaviour
{
    public GameObject m_floorText;
    public GameObject m_goldText;
    public GameObject m_enemiesText;
    public GameObject m_roomText;

    // Start is called before the first frame update
    public void Start()
    {
        int level = GameManager.Instance.m_level;
        // Same level bands as the etage index used elsewhere, plus one; for example level 3 gives
        // floor 3.
        int etage = level <= 0 ? 1 : level < 3 ? 2 : level < 5 ? 3 : level < 7 ? 4 : 5;
        m_floorText.GetComponent<TMP_Text>().text = "Floor " + etage;
        m_goldText.GetComponent<TMP_Text>().text = GameManager.Instance.m_playerStats.m_nbOboles.ToString();
        m_enemiesText.GetComponent<TMP_Text>().text = GameManager.Instance.m_playerStats.m_nbEnemyKilled + " enemies killed";
        m_roomText.GetComponent<TMP_Text>().text = GameManager.Instance.m_playerStats.m_nbRoomCleared + " rooms cleared";
    }

    public void BackToMenuClicked()
    {
        SceneManager.Instance.LoadMenu();
    }
}

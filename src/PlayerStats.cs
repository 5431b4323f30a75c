/*
 * Holds the player's life, clamped to 0..3, and oboles, clamped to 0..99. Every obole change is
 * pushed to the HUD, and Start resets the values to 3 and 0.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    public int m_nbLife;
    public int m_nbOboles;
    public int m_nbEnemyKilled;
    public int m_nbRoomCleared;


    private void Start()
    {
        m_nbLife = 3;
        m_nbOboles = 0;
    }

    public int GetLife() { return m_nbLife; }
    public int GetOboles() { return m_nbOboles; }

    public void SetLife(int nbLife) { m_nbLife = System.Math.Clamp(nbLife, 0, 3); }
    public void SetOboles(int nbOboles) {
        m_nbOboles = System.Math.Clamp(nbOboles, 0, 99);
        GameManager.Instance.m_hud.UpOboles(m_nbOboles);
    }

    public bool isLifeMax() { return m_nbLife >= 3; }
    public bool isObolesMax() { return m_nbOboles >= 99; }
}

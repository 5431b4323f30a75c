/*
 * Save record for the player: life and oboles from PlayerStats, plus, for each known partition,
 * its CustomDictionary index and current delay, stored at the same position in two arrays. Each
 * source goes through Unity's object truth test, and a missing source leaves its fields at their
 * defaults.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerData
{
    public bool m_canContinue;

    public int m_health;
    public int m_money;

    public int[] m_knownPartitions;
    public int[] m_partitionCharge;

    public PlayerData(PlayerStats playerStats, bool canContinue)
    {
        if(playerStats)
        {
            m_health = playerStats.GetLife();
            m_money = playerStats.GetOboles();
        }

        GameManager gm = GameManager.Instance;
        if (gm)
        {
            m_knownPartitions = new int[gm.m_knownPartitions.Count];
            m_partitionCharge = new int[gm.m_knownPartitions.Count];

            for (int i = 0; i < m_knownPartitions.Length; i++) { 
                m_knownPartitions[i] = CustomDictionary.GetPartitionIndex(gm.m_knownPartitions[i]);
                m_partitionCharge[i] = gm.m_knownPartitions[i].GetCurrentDelay();
            }
        }

        m_canContinue = canContinue;
    }
}

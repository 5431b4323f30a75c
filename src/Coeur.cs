/*
 * Heart pickup: adds one life unless life is already at its maximum, then always destroys the
 * collectable on its node.
 */
using UnityEngine;

public class Coeur : CollectableObject
{
    public override void PickedUp()
    {
        PlayerStats playerStats = GameManager.Instance.m_playerStats;
        if (!playerStats.isLifeMax()) { playerStats.SetLife(playerStats.GetLife() + 1); }
        Destroy(m_currentNode.m_collectable.gameObject);
    }
}

using UnityEngine;

/// <summary>
/// Unless oboles are already at the maximum, adds 1 or 2 of them (int Random.Range excludes 3),
/// with SetOboles capping the total at 99; then destroys itself.
/// </summary>
public class Obole : CollectableObject
{
    public override void PickedUp()
    {
        PlayerStats PlayerStats = GameManager.Instance.m_playerStats;

        if (!PlayerStats.isObolesMax())
            PlayerStats.SetOboles(PlayerStats.GetOboles() + Random.Range(1, 3));

        Destroy(m_currentNode.m_collectable.gameObject);
    }
}

/*
 * Partition Down, Left, Down with a delay of 2. Playing it shows an effect token above the player
 * and resolves an attack on each Bombe or BombeAPied enemy in the current room.
 */
using System.Collections.Generic;
using UnityEngine;

public class RockDetonnant : Partition
{
    public RockDetonnant() : base(new List<EDirection> { EDirection.Down, EDirection.Left, EDirection.Down }, 2, "RockDetonnant")
    {
    }

    public override void PartUpdate()
    {
        ApplyEffect();

        foreach(Enemy e in GameManager.Instance.m_currentRoom.m_enemiesObjects)
        {
            // This is an exact type match, so subclasses of these enemy types are not affected.
            if (e.GetType() == typeof(Bombe) || e.GetType() == typeof(BombeAPied))
            {
                e.ResolveAttack(EAttackType.None);
            }
        }
    }

    public override void ApplyEffect()
    {
        GameObject o = Object.Instantiate(CustomDictionary.m_effectTokens[8], GameManager.Instance.m_player.transform);
        o.transform.SetParent(GameManager.Instance.m_player.transform);
        o.transform.localPosition = new Vector3(0, 2, 0);
    }
}

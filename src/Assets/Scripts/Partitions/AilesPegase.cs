/*
 * Partition built from Right, Up, Right, Down, the value 3 and its name: PartUpdate sets the
 * player's m_canFly flag, then ApplyEffect parents effect token 0 to the player and records it in
 * the player's m_effectTokens.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class AilesPegase : Partition
    {
        public AilesPegase() : base(new List<EDirection> { EDirection.Right, EDirection.Up, EDirection.Right, EDirection.Down }, 3, "AilesPegase")
        {
        }

        public override void PartUpdate()
        {
            GameManager.Instance.m_player.m_canFly = true;
            ApplyEffect();
        }

        public override void ApplyEffect()
        {
            GameObject go = GameObject.Instantiate<GameObject>(CustomDictionary.m_effectTokens[0], GameManager.Instance.m_player.transform);
            GameManager.Instance.m_player.m_effectTokens.Add(go);
        }
    }
}

/*
 * Partition built from Up, Right, Up, the value 2 and its name. PartUpdate calls
 * CanMoveObstacle(true) on the player, then shows effect token 7 one unit above the player; this
 * file never passes false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class HerculeLam : Partition
    {
        public HerculeLam() : base(new List<EDirection> { EDirection.Up, EDirection.Right, EDirection.Up }, 2, "HerculeLam")
        {
        }

        public override void PartUpdate()
        {
            
            GameManager.Instance.m_player.CanMoveObstacle(true);
            ApplyEffect();
        }
        public override void ApplyEffect()
        {
            GameObject go = GameObject.Instantiate<GameObject>(CustomDictionary.m_effectTokens[7], GameManager.Instance.m_player.transform);

            go.transform.SetParent(GameManager.Instance.m_player.transform);
            go.transform.localPosition = new Vector3(0, 1, 0);
        }
    }
}

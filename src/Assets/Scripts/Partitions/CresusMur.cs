/*
 * Partition built from Left, Down, Right, Up, the value 5 and its name. PartUpdate adds one obole
 * to the player's stats, with no upper bound here, and then shows effect token 2 at two units
 * above the player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class CresusMur : Partition
    {
        public CresusMur() : base(new List<EDirection> { EDirection.Left, EDirection.Down, EDirection.Right, EDirection.Up }, 5, "CresusMur")
        {
        }

        

        public override void PartUpdate()
        {
            GameManager gM = GameManager.Instance;
            // The count is read, incremented and written back through the stats getter and setter;
            // for example, 7 oboles become 8.
            gM.m_playerStats.SetOboles(gM.m_playerStats.GetOboles() + 1);
            ApplyEffect();
        }
        public override void ApplyEffect()
        {
            GameObject go = GameObject.Instantiate<GameObject>(CustomDictionary.m_effectTokens[2], GameManager.Instance.m_player.transform);
            go.transform.SetParent(GameManager.Instance.m_player.transform);
            go.transform.localPosition = new Vector3(0, 2, 0);
        }
    }
}

/*
 * Partition built from Left, Up, Right, Down, the value 4 and the name "Gammes". PartUpdate calls
 * ReloadOne on every other known partition, then shows effect token 6 at the player's origin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class Gamme : Partition
    {
        public Gamme() : base(new List<EDirection> { EDirection.Left, EDirection.Up, EDirection.Right, EDirection.Down }, 4, "Gammes")
        {
        }

        public override void PartUpdate()
        {
            foreach (Partition part in GameManager.Instance.m_knownPartitions)
            {
                // The string compared here is "Gammes", the name passed to the base constructor,
                // not the class name. If the two strings ever differ, this partition would reload
                // itself as well.
                if (part.name != "Gammes")
                {
                    part.ReloadOne();
                    
                }
            }
            ApplyEffect();
        }
        public override void ApplyEffect()
        {
            GameObject go = GameObject.Instantiate<GameObject>(CustomDictionary.m_effectTokens[6], GameManager.Instance.m_player.transform);

            go.transform.SetParent(GameManager.Instance.m_player.transform);
            go.transform.localPosition = new Vector3(0, 0, 0);
        }
    }
}

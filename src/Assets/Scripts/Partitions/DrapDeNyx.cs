/*
 * Partition built from Down, Down, Up, the value 3 and its name. It sets the player's
 * m_isInvisible flag and the Animator "Invis" parameter to true; nothing here sets either back to
 * false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class DrapDeNyx : Partition
    {
        public DrapDeNyx() : base(new List<EDirection> { EDirection.Down, EDirection.Down, EDirection.Up }, 3, "DrapDeNyx")
        {
        }

        public override void PartUpdate()
        {
            
            GameManager.Instance.m_player.m_isInvisible = true;
            ApplyEffect();
        }

        public override void ApplyEffect()
        {
            GameManager.Instance.m_player.GetComponent<Animator>().SetBool("Invis", true);
        }
    }
}

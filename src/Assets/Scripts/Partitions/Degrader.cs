/*
 * Partition built from Up, Left, Down, Right, the value 0 and its name, which only acts during a
 * boss plot. Each use removes one boss life and plays a hit effect. Removing the last life
 * resolves the boss as a Partition attack and hides the Degrader entry in the HUD.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class Degrader : Partition
    {
        public Degrader() : base(new List<EDirection> { EDirection.Up, EDirection.Left, EDirection.Down, EDirection.Right }, 0, "Degrader")
        {
        }

        public override void PartUpdate()
        {
            ApplyEffect();
        }

        public void RemovePartition()
        {
            GameManager.Instance.m_hud.transform.Find("Partitions/Degrader").gameObject.SetActive(false);
        }

        public override void ApplyEffect()
        {
            // When m_plot is not a PartitionBoss, using this partition does nothing.
            if (m_plot is PartitionBoss)
            {
                PartitionBoss pb = m_plot as PartitionBoss;
                pb.m_boss.m_nbLife--;
                pb.m_boss.GetComponent<Enemy>().ApplyLostHealthEffect(2, 0);
                if (pb.m_boss.m_nbLife <= 0)
                {
                    pb.m_boss.ResolveAttack(EAttackType.Partition);
                    RemovePartition();
                }
            }
        }
    }
}

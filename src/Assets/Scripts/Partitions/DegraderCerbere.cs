/*
 * Degrader variant with the same directions, value and name. It picks the hit effect from the
 * boss's remaining life and inherits PartUpdate, the kill check and RemovePartition from Degrader.
 */
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class DegraderCerbere : Degrader
    {
        public override void ApplyEffect()
        {
            if (m_plot is PartitionBoss)
            {
                PartitionBoss pb = m_plot as PartitionBoss;
                pb.m_boss.m_nbLife--;
                // Example: a boss at 3 lives drops to 2 and gets (0.5, -1.8). The next use drops
                // it to 1 and gets (0.5, 1.8). The last use gets (2, 0) and resolves the boss.
                if (pb.m_boss.m_nbLife == 2)
                {
                    pb.m_boss.GetComponent<Enemy>().ApplyLostHealthEffect(0.5f, -1.8f);
                } else if (pb.m_boss.m_nbLife == 1)
                {
                    pb.m_boss.GetComponent<Enemy>().ApplyLostHealthEffect(0.5f, 1.8f);
                } else
                {
                    pb.m_boss.GetComponent<Enemy>().ApplyLostHealthEffect(2, 0);
                }
                if (pb.m_boss.m_nbLife <= 0)
                {
                    pb.m_boss.ResolveAttack(EAttackType.Partition);
                    RemovePartition();
                }
            }
        }
    }
}

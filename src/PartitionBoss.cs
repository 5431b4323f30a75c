/*
 * Boss variant of the partition plot that shows the boss's sprite in the HUD and stores its life
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartitionBoss : partitionPlot
{
    public Spawnable m_boss;
    private Image m_imgOfPartition;
    public int m_nbLife;
    public override void Start()
    {
        base.Start();
        // Runs after base.Start; the HUD must contain this exact child path.
        m_imgOfPartition = hud.transform.Find("Partitions/Degrader/Partition").GetComponent<Image>();
    }

    public void Setup(Spawnable boss, int nbLife)
    {
        m_boss = boss;
        m_imgOfPartition.sprite = m_boss.GetComponent<SpriteRenderer>().sprite;
        m_nbLife = nbLife;
    }
}

/// <summary>
/// Learning this object's partition records it as known and shows it on the HUD.
/// </summary>
public class PartitionObject
{
    public Partition m_partition;

    public void Act()
    {
        GameManager gM = GameManager.Instance;

        gM.m_knownPartitions.Add(m_partition);
        gM.m_hud.UpPartition(m_partition);
    }
}

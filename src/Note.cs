using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picking up a note lowers by one the delay of each known partition whose delay is above zero,
/// then destroys the note's object.
/// </summary>
public class Note : CollectableObject
{
    public override void PickedUp()
    {
        List<Partition> partitions = GameManager.Instance.m_knownPartitions;

        foreach(Partition partition in partitions)
        {
            if (partition.GetCurrentDelay() > 0)
            {
                partition.SetCurrentDelay(partition.GetCurrentDelay() - 1);
            }
        }

        Destroy(m_currentNode.m_collectable.gameObject);
    }
}

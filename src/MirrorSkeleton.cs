using UnityEngine;

/* Ennemi à distance.
 * Quand il est attaqué, il fait apparaitre un mirroir sur sa case.
 */

public class MirrorSkeleton : EnnemiDistance
{
    public GameObject m_mirror;

    public override void ResolveAttack(EAttackType eAttackType)
    {
        base.ResolveAttack(eAttackType);
        // Replaces the prefab reference with the spawned copy, so a second hit instantiates a copy
        // of the previous mirror, not the prefab.
        m_mirror = Instantiate(m_mirror, transform.position, Quaternion.identity);
        m_currentNode.SetObject(m_mirror.GetComponent<Spawnable>());
        m_mirror.GetComponent<Spawnable>().m_currentNode = m_currentNode;
        // Registered in the room so it is kept and removed with the room.
        GameManager.Instance.m_currentRoom.m_instantiatedObjects.Add(m_mirror);
    }
}

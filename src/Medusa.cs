/*
 * A ranged boss whose attacks are of Laser type and which only Laser attacks can hurt. Start
 * places two mirror skeletons five nodes left and right of the node at the world origin and adds
 * them directly to the room's enemy list. Every third ActAttack queues another mirror skeleton
 * while the room is under its cap. At zero lives, all mirror skeletons are resolved before Medusa
 * is marked dead.
 */
using UnityEngine;


public class Medusa : EnnemiDistance
{
    public GameObject m_mirrorSkeleton;
    private int m_countTurn;

    public int m_nbMaxenemies = 6;

    public override void Start()
    {
        // base.Start sets the Distance type; Laser is set after it, so Laser wins.
        base.Start();
        m_isBoss = true;
        m_attackType = EAttackType.Laser;
        m_nbLife = 3;

        CustomGrid customGrid = GameManager.Instance.m_customGrid;
        // Five GetLeftNode steps from the origin node; the right-hand node below takes five
        // GetRightNode steps.
        Node first = customGrid.GetLeftNode(
                customGrid.GetLeftNode(
                    customGrid.GetLeftNode(
                        customGrid.GetLeftNode(
                            customGrid.GetLeftNode(customGrid.GetNodeAtPosition(Vector2.zero))))));
        Node second = customGrid.GetRightNode(
                customGrid.GetRightNode(
                    customGrid.GetRightNode(
                        customGrid.GetRightNode(
                            customGrid.GetRightNode(customGrid.GetNodeAtPosition(Vector2.zero))))));
        GameObject fObj = Instantiate(m_mirrorSkeleton, first.m_position, Quaternion.identity);
        GameObject sObj = Instantiate(m_mirrorSkeleton, second.m_position, Quaternion.identity);
        fObj.GetComponent<Spawnable>().m_currentNode = first;
        first.SetObject(fObj.GetComponent<Spawnable>());
        sObj.GetComponent<Spawnable>().m_currentNode = second;
        second.SetObject(sObj.GetComponent<Spawnable>());

        // The skeletons are registered with the room directly, not through the spawn queue.
        GameManager.Instance.m_currentRoom.m_enemiesObjects.Add(fObj.GetComponent<Enemy>());
        GameManager.Instance.m_currentRoom.m_enemiesObjects.Add(sObj.GetComponent<Enemy>());

    }

    public override bool ActAttack()
    {
        bool canAct = base.ActAttack();
        // m_countTurn starts at 0 and rises after every call, so only calls 0, 3, 6 and so on can
        // spawn.
        if (GameManager.Instance.m_currentRoom.m_enemiesObjects.Count - 1 < m_nbMaxenemies && m_countTurn % 3 == 0)
        {
            UpSpawnableNodes();
            Node node = randomNodeInList(false);
            Debug.Log(m_mirrorSkeleton);
            Debug.Log(node);
            SpawnEnemy(node, m_mirrorSkeleton);
        }
        m_countTurn++;
        return canAct;
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        if (eAttackType != EAttackType.Laser)
            return;
        ApplyLostHealthEffect();
        // Each Laser hit shows the lost-health effect and costs one life: 3, then 2, then 1, and
        // dead at 0.
        m_nbLife--;
        if(m_nbLife == 0)
        {
            MirrorSkeleton[] skels = FindObjectsOfType<MirrorSkeleton>();
            foreach (MirrorSkeleton skele in skels)
            {
                skele.ResolveAttack(EAttackType.None);
            }
            m_etat = EEtatEnnemi.Dead;
        }
    }
}

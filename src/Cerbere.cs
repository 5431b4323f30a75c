/*
 * A three-column ranged boss that fires explosive projectiles downward and can be hurt only by
 * Partition attacks. It registers itself on its own node and on the nodes to its left and right.
 * Start runs the EnnemiDistance setup first, then sets the boss values, links its life count to
 * the HUD PartitionBoss and unlocks partition 9. Each ActAttack also queues a sword or statue
 * enemy on a random free walkable node while the room is under its cap. Lives decide which columns
 * act: the centre always does, the left column needs 3 lives and the right column needs 2.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Cerbere : EnnemiDistance
{
    public GameObject m_statue;
    public GameObject m_sword;
    public PartitionBoss m_partitionBoss;
    private GameManager gameManager = GameManager.Instance;

    /// <summary>
    /// Spawn cap that ActAttack compares with the room's enemy count minus one.
    /// </summary>
    public int m_nbMaxenemies = 8;

    public override void Start()
    {
        // base.Start runs first because EnnemiDistance sets m_attackType to Distance; the lines
        // after it replace that with Explosive and mark this enemy as a boss.
        base.Start();
        m_isBoss = true;
        m_distanceAtk = true;
        m_nbLife = 3;
        m_attackType = EAttackType.Explosive;

        // The PartitionBoss found at the HUD path Partitions/Degrader/Partition receives this boss
        // and its life count of 3.
        m_partitionBoss = GameManager.Instance.m_hud.transform.Find("Partitions/Degrader/Partition").GetComponent<PartitionBoss>();
        m_partitionBoss.Setup(this, m_nbLife);
        AddPartition();
    }

    // Place l'objet sur la grid
    public override IEnumerator SetupObjectOnGrid()
    {
        // Polls once per frame until the level exists, because the grid nodes are read only after
        // that.
        while (!gameManager.levelCreated)
        {
            yield return null;
        }
        m_currentNode = gameManager.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);

        // The boss also claims the nodes to its left and right, so it takes up three nodes in a
        // row.
        Node first = gameManager.m_customGrid.GetDirectionNode(m_currentNode, EDirection.Left);
        Node second = gameManager.m_customGrid.GetDirectionNode(m_currentNode, EDirection.Right);
        first.SetObject(this);
        second.SetObject(this);
    }

    protected override void Attack(EDirection attackDirection)
    {
        CustomGrid customGrid = GameManager.Instance.m_customGrid;
        base.Attack(attackDirection);

        // base.Attack has already fired from the centre. With 3 lives the left column fires too,
        // and with 2 or more the right column fires, so at 1 life only the centre shoots.
        if (m_nbLife >= 3)
        {
            AttackOnNode(attackDirection, customGrid.GetDirectionNode(m_currentNode,EDirection.Left));
        }
        if(m_nbLife >= 2)
        {
            AttackOnNode(attackDirection, customGrid.GetDirectionNode(m_currentNode, EDirection.Right));
        }
    }

    protected void AttackOnNode(EDirection attackDirection, Node node)
    {
        // Same projectile setup as EnnemiDistance.Attack, but it starts from the given side node;
        // the FindEnd list of the cast Projectile becomes the nodes that are hit.
        AttackAnimationObject anim = InstanciateAttackAnimation(attackDirection, node.m_position);
        ((Projectile)anim).direction = attackDirection;
        ((Projectile)anim).startingPoint = node;
        targets = ((Projectile)anim).FindEnd();
        SendAttackMessage(targets);
    }

    public void AddPartition()
    {
        // Partition 9 is added to the known list only if it is not already there; then the
        // Degrader HUD group is shown.
        if (!GameManager.Instance.m_knownPartitions.Contains(CustomDictionary.m_partitions[9]))
        {
            GameManager.Instance.m_knownPartitions.Add(CustomDictionary.GetPartition(9));
        }
        GameManager.Instance.m_hud.transform.Find("Partitions/Degrader")
            .gameObject.SetActive(true);
    }

    /// <summary>
    /// Always false, so Cerbere never moves.
    /// </summary>
    public override bool ActMove()
    {
        return false;
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        // Every attack that is not a Partition attack is ignored. Partition attacks go to the
        // Enemy handling, which sets the state to Dead.
        if (eAttackType != EAttackType.Partition)
            return;
        base.ResolveAttack(eAttackType);
    }

    public override bool ActAttack()
    {
        bool canAct = base.ActAttack();
        // Example: with the cap of 8, a spawn is queued while the room list holds 8 entries or
        // fewer. Random.Range(0, 2) yields 0 or 1, so sword and statue are each picked half the
        // time.
        if (GameManager.Instance.m_currentRoom.m_enemiesObjects.Count - 1 < m_nbMaxenemies)
        {
            UpSpawnableNodes();
            Node node = randomNodeInList(false);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                SpawnEnemy(node, m_sword);
            }
            else
            {
                SpawnEnemy(node, m_statue);
            }
        }
        return canAct;
    }

    protected override EDirection CanAttack()
    {
        // Every scan here returns Down, since only straight-down lines from the three columns are
        // checked. The side columns use the same life thresholds as Attack. When confused, the
        // target is the nearest node from GetTargets.
        Node playerNode = GameManager.Instance.m_player.m_currentNode;
        if (m_confused > 0)
        {
            playerNode = PathFinding.GetNearestTargetPosition(m_currentNode, GetTargets(), m_canFly, m_distanceAtk);
        }
        Node node = m_currentNode;
        do
        {
            // Each scan checks the node directly below first, then keeps stepping down while
            // CanAttackTest reports an empty node.
            node = GameManager.Instance.m_customGrid.GetDirectionNode(node, EDirection.Down);
            if (playerNode == node)
                return EDirection.Down;
        } while (CanAttackTest(node));
        if (m_nbLife >= 3)
        {
            node = GameManager.Instance.m_customGrid.GetLeftNode(m_currentNode);
            do
            {
                node = GameManager.Instance.m_customGrid.GetDownNode(node);
                if (playerNode == node)
                    return EDirection.Down;
            } while (CanAttackTest(node));
        }
        if(m_nbLife >= 2)
        {
            node = GameManager.Instance.m_customGrid.GetRightNode(m_currentNode);
            do
            {
                node = GameManager.Instance.m_customGrid.GetDownNode(node);
                if (playerNode == node)
                    return EDirection.Down;
            } while (CanAttackTest(node));
        }
        return EDirection.None;
    }


}

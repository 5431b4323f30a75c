using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* Il a 3 points de vie.
 * Il se déplace, quand il souhaite attaquer il a un tour de préparation.
 * Il lance une attaque dans une direction (comme l'observeur). Il fonce jusqu'à l'obstacle (mur, mirroir, rocher ou flèche) et s'arète juste avant
 * Il attaque toutes les cases traversées
 *      - S'il passe sur une case de bombe il est blessé
 * Après son attaque une bombe apparait sur une case libre
 * Quand il meurt, les bombes partent dans une direction aléatoire
 */

public class Minotaure : Enemy
{
    /// <summary>
    /// Units per second for the charge; at 30 the Minotaure crosses several tiles per frame only at
    /// very low frame rates, so per-tile checks below rely on a normal frame time.
    /// </summary>
    float speed = 30.0f;

    public GameObject m_bombe;
    public int m_life = 3;

    Node m_startingPoint;
    Node m_endingPoint;
    bool m_isRunning = false;

    Node m_lastNode = null;

    // Start is called before the first frame update
    void Start()
    {
        // Set before base.Start so the base setup already sees this enemy as a boss.
        m_isBoss = true;
        base.Start();
        // Ranged-style targeting: path-finding aims for any tile in line with the player, not the
        // player's tile itself.
        m_distanceAtk = true;
    }

    public void Update()
    {
        if(m_isRunning)
        {
            // Move toward
            float step = speed * Time.deltaTime; // calculate distance to move
            transform.position = Vector2.MoveTowards(transform.position, m_endingPoint.m_position, step);

            // Check if entity move to next node
            Node currentNodeInRun = GameManager.Instance.m_customGrid.GetNodeAtUnprecisePosition(new Vector2(transform.position.x + 0.01f, transform.position.y - 0.01f));
            // Each tile entered during the charge is hit once; m_lastNode stops the same tile
            // being attacked every frame.
            if (currentNodeInRun != m_lastNode)
            {
                List<Node> nodes = new List<Node>();
                nodes.Add(currentNodeInRun);
                m_lastNode = currentNodeInRun;

                // Check if there are a bomb
                if (currentNodeInRun.GetObject() != null && currentNodeInRun.GetObject().GetType().ToString() == "Bombe")
                {
                    // Charging over a bomb costs the Minotaure one life.
                    ResolveAttack(EAttackType.Explosive);
                }

                // Attack the players
                SendAttackMessage(nodes);
            }

            // Check if is on last node
            if (currentNodeInRun == m_endingPoint)
            {
                m_isRunning = false;
            }
        }
    }

    /// <summary>
    /// First call only prepares (wait a turn); the charge happens on the call after
    /// m_attackPrepared is set.
    /// </summary>
    public override bool ActAttack()
    {
        // If he is ready we are attacking
        if (m_attackPrepared != EDirection.None && !m_alreadyActed)
        {
            Attack(m_attackPrepared);
            // Reset here because the turn is only finished when WaitForEndOfMovement calls
            // EndTurn.
            m_alreadyActed = false;
            return true;
        }

        // Else we wait one more time
        GameManager.Instance.EnemyActions();
        m_alreadyActed = false;
        return false;
    }

    protected override void Attack(EDirection attackDirection)
    {
        base.Attack(attackDirection);
        // The end tile is computed before leaving the start tile, so the charge never ends on the
        // starting object.
        m_endingPoint = FindEnd(m_currentNode, attackDirection);
        // Frees the start tile so the end tile can take the Minotaure when the run stops.
        m_currentNode.SetObject(null);
        m_isRunning = true;
        StartCoroutine(WaitForEndOfMovement());
    }

    protected override bool CanAttackTest(Node node)
    {
        // Any existing neighbour counts, so the Minotaure can prepare an attack whatever stands in
        // that direction.
        return node != null;
    }

    /// <summary>
    /// Walks in a straight line and returns the last tile before a wall, mirror, rock or arrow;
    /// returns the current tile if the first neighbour already blocks.
    /// </summary>
    Node FindEnd(Node currentNode, EDirection direction)
    {
        Node nextNode = GameManager.Instance.m_customGrid.GetDirectionNode(currentNode, direction);
        Node lastNode = currentNode;
        while (nextNode != null)
        {
            // Tiles that are neither walkable nor flyable are walls; holes that can be flown over
            // do not stop the charge.
            if (!nextNode.m_walkable && !nextNode.m_flyable)
            {
                // The Minotaure stops before a wall
                return lastNode;
            }

            if (nextNode.GetObject() != null)
            {
                if (nextNode.GetObject().GetType().Name == "Mirror" || 
                    nextNode.GetObject().GetType().Name == "Rock" ||
                    nextNode.GetObject().GetType().Name == "AppoloArrow")
                {
                    return lastNode;
                }
            }

            lastNode = nextNode;
            nextNode = GameManager.Instance.m_customGrid.GetDirectionNode(nextNode, direction);
        }

        return lastNode;
    }

    IEnumerator WaitForEndOfMovement()
    {
        // exit when the minotaure has finish his attack
        while (m_isRunning)
        {
            yield return null;
        }

        // Before we move
        yield return new WaitForEndOfFrame();

        // Grid position is only updated after the run, so during the charge other code still sees
        // the Minotaure on its old tile.
        m_endingPoint.SetObject(this);
        m_currentNode = m_endingPoint;
        transform.position = m_currentNode.m_position;
        m_lastNode = null;

        // Refresh free tiles around the new position before choosing where the bomb appears.
        UpSpawnableNodes();

        // A bomb spawn in the first empty case
        Node tmpNode = randomNodeInList(false);
        SpawnEnemy(tmpNode, m_bombe);

        // EndTurn then EnemyActions resume the enemy turn that the charge paused.
        // A frame passes so the new bomb's Start runs before it acts.
        GameManager.Instance.EndTurn();
        yield return null;
        GameManager.Instance.EnemyActions();
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        ApplyLostHealthEffect(2.0f, 0.0f);
        // Three hits kill it; each bomb explosion or player attack removes exactly one life.
        m_life--;

        if(m_life == 0)
        {
            // There are no longer bombes
            Bombe[] bombes = FindObjectsOfType<Bombe>();
            foreach (Bombe bombe in bombes)
            {
                // Range(0, 4) on ints excludes 4, picking one of the four cardinal directions.
                int randomNumber = Random.Range(0, 4);
                bombe.m_attackPrepared = GameManager.pointsCardinaux[randomNumber];
            }

            // The minotaure die
            base.ResolveAttack(eAttackType);
        }
    }

    public override bool ActMove()
    {
        
        // Confused: heads for the nearest of GetTargets instead of the player; only when no attack
        // is prepared and not stunned.
        if (m_confused > 0 && m_attackPrepared == EDirection.None && !m_alreadyActed && m_stunned == 0)
        {
            List<Node> tmpTargets = GetTargets();
            if (tmpTargets != null)
            {
                EDirection bestDirection = PathFinding.GetNearestTarget(
                    m_currentNode,
                    tmpTargets,
                    m_canFly,
                    m_distanceAtk,
                    true
                );
                Move(bestDirection);
                m_alreadyActed = true;

                return true;
            }
        }
        else if (m_attackPrepared == EDirection.None && !m_alreadyActed && m_stunned == 0 && m_confused == 0)
        {
            EDirection bestDirection = PathFinding.GetBestDirection(
                m_currentNode,
                GameManager.Instance.m_player.m_currentNode,
                m_canFly,
                m_distanceAtk,
                true
            );

            Move(bestDirection);
            m_alreadyActed = true;

            return true;
        }
        else if (m_stunned > 0)
        {
            // Stunned turns still count as acted, so the Minotaure neither moves nor attacks.
            m_alreadyActed = true;
        }

        return false;
    }
}

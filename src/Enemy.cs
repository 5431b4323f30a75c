/*
 * Base turn logic for grid enemies. ActPrepareAttack picks a direction in which the target is in
 * reach and shows a warning marker; ActMove steps toward the player, or toward the nearest target
 * when confused; ActAttack fires the prepared attack. m_alreadyActed links the three calls, so
 * preparing or moving blocks the rest of that sequence, and the prepared attack fires on a later
 * ActAttack. Stun blocks all three actions, and ReduceConfusion and ReduceStun lower the counters
 * and their effect tokens. Enemies register as GameManager observers so that move animations can
 * be cut short.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class Enemy : Spawnable, PlayerObserveur
{
    public EAttackType m_attackType = EAttackType.Normal;
    public bool m_distanceAtk;
    public bool m_isBoss;
    public bool m_isInanimate;
    public EDirection m_attackPrepared = EDirection.None;

    /// <summary>
    /// Parallel lists: m_durationTokens[i] holds the remaining count for the effect object
    /// m_effectTokens[i].
    /// </summary>
    public List<GameObject> m_effectTokens = new List<GameObject>();
    public List<int> m_durationTokens = new List<int>();

    /// <summary>
    /// Set by ActPrepareAttack and ActMove, and cleared at the end of every ActAttack.
    /// </summary>
    protected bool m_alreadyActed;

    /// <summary>
    /// The current move animation coroutine, kept so that RefreshObs can stop it.
    /// </summary>
    private Coroutine routine;
    protected GameObject pointExclamationInstance;

    /// <summary>
    /// Rebuilt by UpSpawnableNodes and read by randomNodeInList.
    /// </summary>
    private List<Node> m_spawnableFlyableNodes = new List<Node>();

    private List<Node> m_spawnableWalkableNodes = new List<Node>();

    public Animator m_animator;

    public EEtatEnnemi m_etat = EEtatEnnemi.Alive;

    protected bool isFallen;

    public bool m_isSet;

    public int m_stunned;
    public int m_confused;
    
    public virtual void Start()
    {
        m_animator = GetComponent<Animator>();
        m_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        // Registers for RefreshObs callbacks, then waits for the grid in SetupObjectOnGrid.
        GameManager.Instance.m_observeurs.Add(this);
        StartCoroutine(SetupObjectOnGrid());

    }
    //Calcul les attaques qui sont a portées
    public virtual bool ActPrepareAttack()
	{
        // Does nothing while an attack is already prepared. A stunned enemy prepares nothing but
        // still counts as having acted.
        if (m_attackPrepared == EDirection.None)
        {
            EDirection whereAttack = CanAttack();
            if (whereAttack != EDirection.None && m_stunned == 0)
            {
                PrepareAttack(whereAttack);
                m_alreadyActed = true;
                return true;
            }
            else if(m_stunned > 0)
            {
                m_alreadyActed = true;
            }
        }
        return false;
	}
    //les enemy veulent se deplacer plus proche du joueur
    public virtual bool ActMove()
    {
        // A confused enemy walks toward the nearest node in GetTargets (the player and all room
        // enemies) instead of toward the player. Both branches require no prepared attack, no
        // earlier action and no stun.
        if(m_confused > 0 && m_attackPrepared == EDirection.None && !m_alreadyActed && m_stunned == 0)
        {
            List<Node> targets = GetTargets();
            if(targets != null)
            {
                EDirection dir = PathFinding.GetNearestTarget(m_currentNode, targets, m_canFly, m_distanceAtk, false);
                // If the node is blocked, SetPosition leaves the enemy in place, but the turn
                // still counts as acted.
                Move(dir);
                m_alreadyActed = true;
                return true;
            }
        }
        else
        {
            if (m_attackPrepared == EDirection.None && !m_alreadyActed && m_stunned == 0 && m_confused == 0)
            {
                EDirection dir = PathFinding.GetBestDirection(m_currentNode, GameManager.Instance.m_player.m_currentNode, m_canFly, m_distanceAtk, false);
                Move(dir);
                m_alreadyActed = true;
                return true;
            }
            else if (m_stunned > 0)
            {
                m_alreadyActed = true;
            }
        }
        return false;
    }

    //les enemy veulent attaquer
    public virtual bool ActAttack()
    {
        // An attack prepared in the same sequence is skipped here, because ActPrepareAttack set
        // m_alreadyActed. The flag is cleared on every path, so the next ActAttack fires it.
        if (m_attackPrepared != EDirection.None && !m_alreadyActed && m_stunned == 0)
        {
            Attack(m_attackPrepared);
            m_alreadyActed = false;
            return true;
        }
        else if(m_stunned > 0)
        {
            m_alreadyActed = true;
        }
        m_alreadyActed = false;

        return false;
    }

    protected virtual EDirection CanAttack()
    {
        Node playerNode = GameManager.Instance.m_player.m_currentNode;
        if(m_confused > 0)
        {
            playerNode = PathFinding.GetNearestTargetPosition(m_currentNode, GetTargets(), m_canFly, m_distanceAtk);
        }
        
        // Directions are tried in GameManager.pointsCardinaux order, and the first that reaches
        // the target is returned. The neighbour is always compared before CanAttackTest, so melee
        // enemies see only adjacent nodes while ranged enemies look past empty ones. Example: for
        // a ranged enemy, a player three nodes to the left with two empty nodes between returns
        // Left.
        foreach (EDirection direction in GameManager.pointsCardinaux)
        {
            Node node = m_currentNode;
            do
            {
                node = GameManager.Instance.m_customGrid.GetDirectionNode(node, direction);
                if (playerNode == node)
                    return direction;
            } while (CanAttackTest(node));
        }
        return EDirection.None;
    }

    protected virtual bool CanAttackTest(Node node)
    {
        // True only for a ranged enemy on an existing empty node; a null node ends the scan.
        return (m_distanceAtk && node != null && node.IsVoid());
    }

    protected virtual void Attack(EDirection attackDirection)
    {
        // Subclasses call this first, so the preparation state and the marker are cleared before
        // the attack plays.
        UnPrepareAttack();
    }

    protected void PrepareAttack(EDirection attackDirection)
    {
        m_attackPrepared = attackDirection;
        m_animator.SetBool("isPreparingAttack", true);
        // The marker is placed one tile from the enemy in the attack direction.
        pointExclamationInstance = Instantiate(GameManager.Instance.pointExclamation, m_currentNode.m_position + GameManager.DirectionToVector(attackDirection), Quaternion.identity);
    }

    private void UnPrepareAttack()
    {
        m_attackPrepared = EDirection.None;
        m_animator.SetBool("isPreparingAttack", false);

        RemovePointExclamation();
    }

    private void RemovePointExclamation()
    {
        // Guarded so that repeated calls from UnPrepareAttack and SetToDeathSprite do nothing once
        // the marker is gone.
        if (pointExclamationInstance != null)
        {
            Destroy(pointExclamationInstance);
            pointExclamationInstance = null;
        }
    }
    /// <summary>
    /// Includes every enemy in the current room, so a confused enemy can pick another enemy as its
    /// target.
    /// </summary>
    protected virtual List<Node> GetTargets()
    {
        List<Node> nodes = new List<Node>();
        nodes.Add(GameManager.Instance.m_player.m_currentNode);
        GameManager.Instance.m_currentRoom.m_enemiesObjects.ForEach(enemy => nodes.Add(enemy.m_currentNode));
        return nodes;
    }
    protected void SendAttackMessage(List<Node> cibles)
    {
        foreach (Node node in cibles)
        {
            // Empty nodes are skipped; each occupied node resolves this enemy's m_attackType.
            if(node.GetObject() != null)
            {
                node.GetObject().ResolveAttack(m_attackType);
            }
        }
    }

    public void SetPosition(Node node)
    {

        // Only empty nodes are entered, and only if they are walkable, or flyable for a flying
        // enemy; otherwise the enemy stays put. The old node is cleared before the new one is
        // taken, while the sprite animates over GameManager.tempsAction.
        if (node.IsVoid())
        {
            if (node.m_walkable || (node.m_flyable && m_canFly))
            {
                m_currentNode.SetObject(null);
                routine = StartCoroutine(MovementMaker.MoveAnimated(transform, node.m_position, GameManager.tempsAction));
                m_currentNode = node;
                node.SetObject(this);
            }
        }
    }
    public virtual void Move(EDirection direction)
    {
        Node node = GameManager.Instance.m_customGrid.GetDirectionNode(m_currentNode, direction);
        SetPosition(node);
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        // Any resolved attack kills the enemy; a Chute attack also marks it as fallen for
        // IsFallen.
        if (eAttackType == EAttackType.Chute)
        {
            isFallen = true;
        }
        m_etat = EEtatEnnemi.Dead;
    }

    public bool IsDead()
    {
        return m_etat == EEtatEnnemi.Dead;
    }

    public bool IsFallen()
    {
        return isFallen;
    }

    public override IEnumerator SetupObjectOnGrid()
    {
        // Polls each frame until the level is built, then takes the node under its world position;
        // m_isSet records that this step is done.
        while (!GameManager.Instance.levelCreated)
        {
            yield return null;
        }
        m_currentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);
        m_isSet = true;
    }

    public override void SetToDeathSprite()
    {
        base.SetToDeathSprite();

        RemovePointExclamation();
    }

	protected AttackAnimationObject InstanciateAttackAnimation(EDirection direction, Vector2 position)
	{
		// GetAnimObject returns null here, so only subclasses that return a prefab can use this.
		// The effect lives for tempsAction, the length of one action.
		AttackAnimationObject attack = Instantiate(GetAnimObject(), position, Quaternion.identity);
		attack.transform.rotation = GameManager.DirectionToRotation(direction);
        attack.tempsVie = GameManager.tempsAction;
		return attack;
	}


    protected virtual AttackAnimationObject GetAnimObject()
    {
        return null;
    }
    protected void SpawnEnemy(Node node, GameObject enemy)
    {
        // Spawns are queued in GameManager, keyed by node, instead of being created here.
        GameManager.Instance.m_ennemiesToSpawn.Add(node, enemy);
    }

    //Rempli les listes de case d'apparition a disposition
    protected void UpSpawnableNodes()
    {
        List<Node> nodes = GameManager.Instance.m_customGrid.m_nodes;
        m_spawnableFlyableNodes.Clear();
        m_spawnableWalkableNodes.Clear();
        foreach (Node node in nodes)
        {
            // A free node that is both flyable and walkable goes into both lists.
            if( node.IsVoid() && node.m_flyable)
            {
                m_spawnableFlyableNodes.Add(node);
            }
            if (node.IsVoid() && node.m_walkable)
            {
                m_spawnableWalkableNodes.Add(node);
            }
        }
    }

    //donne une case aléatoire dans le tableau des case possible
    protected Node randomNodeInList(bool flyable)
    {
        // Uses the walkable list when flying is not asked for or no flyable node is free. Integer
        // Random.Range excludes the upper bound, so the index stays inside the list.
        if (flyable && m_spawnableFlyableNodes.Count > 0)
        {
            int rand = UnityEngine.Random.Range(0, m_spawnableFlyableNodes.Count);
            return m_spawnableFlyableNodes[rand];
        }
        else
        {
            int rand = UnityEngine.Random.Range(0, m_spawnableWalkableNodes.Count);
            return m_spawnableWalkableNodes[rand];
        }
    }


    public void RefreshObs()
    {
        // Unity reports a destroyed component as equal to null, so an observer still in the list
        // after destruction returns here.
        if(this == null)
        {
            return;
        }
        // With shortcut animations on, the move is cut short and the sprite snaps to its node.
        if (GameManager.Instance.m_shortcutAnimations && routine != null)
        {
            StopCoroutine(routine);
            transform.position = m_currentNode.m_position;
        }
    }

    public void ReduceConfusion()
    {
        // Lowers the counter, then lowers the duration of each token whose effect object is named
        // HeDoBeCrazy_Effect(Clone). A token that reaches 0 is destroyed and removed from both
        // lists, and i-- revisits the index that now holds the next token.
        m_confused--;
        for (int i = 0; i < m_durationTokens.Count; i++)
        {
            
            if (m_effectTokens[i].name == "HeDoBeCrazy_Effect(Clone)")
            {
                m_durationTokens[i]--;
                if (m_durationTokens[i] <= 0)
                {
                    Destroy(m_effectTokens[i]);
                    m_effectTokens.RemoveAt(i);
                    m_durationTokens.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    public void ReduceStun()
    {
        // Same scheme as ReduceConfusion, applied to tokens named ZawarudoEffect(Clone).
        m_stunned--;
        for (int i = 0; i < m_durationTokens.Count; i++)
        {

            if (m_effectTokens[i].name == "ZawarudoEffect(Clone)")
            {
                m_durationTokens[i]--;
                if (m_durationTokens[i] <= 0)
                {
                    Destroy(m_effectTokens[i]);
                    m_effectTokens.RemoveAt(i);
                    m_durationTokens.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    public void ApplyLostHealthEffect(float height = 2f, float offset = 0f)
    {
        // Effect token 9 is parented to the enemy and placed at local (offset, height, 0), by
        // default 2 units above the enemy's origin.
        GameObject a = Instantiate(CustomDictionary.m_effectTokens[9], this.transform.position, Quaternion.identity);
        a.transform.SetParent(this.transform);
        a.transform.localPosition = new Vector3(0f + offset, height, 0f);
    }
}

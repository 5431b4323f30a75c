/*
 * Base for traps: after the level is built it attaches to the node under it as that node's trap
 * rather than its object, and Trigger passes an attack to any non-flying object on that node.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Piege : Spawnable
{
    #region Variables
    protected Animator m_animator;
    protected Node m_node;
    #endregion

    #region Functions
    public abstract void UpdatePiege();
    protected virtual void Start()
    {
        StartCoroutine(SetupObjectOnGrid());
        m_animator = GetComponent<Animator>();
    }

    public virtual void SetNode(Node node)
    {
        m_node = node;
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
    }

    public override bool CanBeTraversed()
    {
        return true;
    }

    /// <summary>
    /// Sealed so every trap registers through SetPiege, which also sets m_node.
    /// </summary>
    public sealed override IEnumerator SetupObjectOnGrid()
    {
        while (!GameManager.Instance.levelCreated) { yield return null; }

        m_currentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetPiege(this);
    }

    /// <summary>
    /// Needs registration first, since m_node stays null until SetPiege runs.
    /// </summary>
    public virtual void Trigger(EAttackType eAttackType)
    {
        if(m_node.GetObject() != null && !m_node.GetObject().m_canFly)
        {
            m_node.GetObject().ResolveAttack(eAttackType);
        }
    }

    #endregion
}

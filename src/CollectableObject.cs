/*
 * Base for pickups that sit in a node's collectable slot rather than its object slot, registering
 * once the level is built. They ignore attacks, can always be walked over, and subclasses override
 * PickedUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class CollectableObject : Spawnable
{
    private void Awake()
    {
        StartCoroutine(SetupObjectOnGrid());
    }

    public virtual void PickedUp()
    {

    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
     
    }

    public override bool CanBeTraversed()
    {
        return true;
    }

    public sealed override IEnumerator SetupObjectOnGrid()
    {
        while (!GameManager.Instance.levelCreated)
        {
            yield return null;
        }

        m_currentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.m_collectable = this;
    }
}

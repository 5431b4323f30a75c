/*
 * Base for grid objects that block movement and lasers: once the level exists it registers itself
 * as the object of the node under it, and a destroyable one is removed by an explosive attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LiftableObject : Spawnable
{
    #region Variables
    public bool m_isDestroyable = false;
    #endregion

    #region Functions
    protected virtual void Start()
    {
        BaseStart();
        m_spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {

    }
    /// <summary>
    /// Subclasses that override Start call this to start grid registration.
    /// </summary>
    protected void BaseStart()
    {
        StartCoroutine(SetupObjectOnGrid());
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        if(m_isDestroyable && eAttackType == EAttackType.Explosive)
        {
            // The whole object goes, not only this component. Rock overrides this with its own
            // handling.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// False makes Node.IsLaserPercing stop at the node holding this object.
    /// </summary>
    public override bool CanBeTraversed()
    {
        return false;
    }

    public override IEnumerator SetupObjectOnGrid()
    {
        // Waits one frame at a time until GameManager reports the level built, because the node
        // lookup needs the grid.
        while (!GameManager.Instance.levelCreated) { yield return null; }

        m_currentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);
    }

    public void MoveLift()
    {

    }
    #endregion
}

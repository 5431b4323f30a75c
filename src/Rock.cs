/*
 * Destroyable liftable rock whose sprite follows the level's zone; explosions and falls remove it
 * from the current room's object list before it is destroyed or dropped.
 */
using System.Collections.Generic;
using UnityEngine;


public class Rock : LiftableObject
{
    public Sprite[] m_sprites;
    #region Variables
    #endregion

    #region Functions
    protected override void Start()
    {
        int level = GameManager.Instance.m_level;
        int zone = level <= 0 ? 0 : level < 3 ? 1 : level < 5 ? 2 : level < 7 ? 3 : 4;
        GetComponent<SpriteRenderer>().sprite = m_sprites[zone];

        m_isDestroyable = true;

        base.Start();

    }

    /// <summary>
    /// Other attack types leave it in place; this override does not consult m_isDestroyable.
    /// </summary>
    public override void ResolveAttack(EAttackType eAttackType)
    {
        if(eAttackType == EAttackType.Explosive)
        {
            GameManager.Instance.m_currentRoom.m_instantiatedObjects.Remove(this.gameObject);
            StartCoroutine(DestroyObjectCoroutine());
        }

        if(eAttackType == EAttackType.Chute)
        {
            GameManager.Instance.m_currentRoom.m_instantiatedObjects.Remove(this.gameObject);
            ChuteLibre();
        }
    }
    #endregion
}

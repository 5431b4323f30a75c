/*
 * Spike trap that advances one step per UpdatePiege call while the current room is uncleared,
 * striking on every third step and showing zone-specific sprites for each phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pic : Piege
{
    #region Variables
    private int m_nbTours = 1;
    public Sprite[] m_inactive;
    public Sprite[] m_aboutToGetOut;
    public Sprite[] m_getOut;
    #endregion

    protected override void Start()
    {
        base.Start();
        m_spriteRenderer = GetComponent<SpriteRenderer>();
    }

    #region Functions
    public override void UpdatePiege()
    {
        int level = GameManager.Instance.m_level;
        int zone = level <= 0 ? 0 : level < 3 ? 1 : level < 5 ? 2 : level < 7 ? 3 : 4;
        if (!GameManager.Instance.m_currentRoom.m_alreadyCleared)
        {
            // m_nbTours starts at 1, so calls show inactive, then the warning, then strike; the
            // count then reaches 4 and the cycle restarts at inactive.
            switch (m_nbTours % 3)
            {
                case 0:
                    Trigger(EAttackType.Normal);
                    m_spriteRenderer.sprite = m_getOut[zone];
                    StartCoroutine(AnimationPics(zone));
                    break;
                case 1:
                    m_spriteRenderer.sprite = m_inactive[zone];
                    break;
                case 2:
                    m_spriteRenderer.sprite = m_aboutToGetOut[zone];
                    break;
            }
            m_nbTours++;
        }
        else
        {
            m_nbTours = 1;
            // Checked because this branch can run before Start has fetched the renderer.
            if(m_spriteRenderer != null)
            {
                m_spriteRenderer.sprite = m_inactive[zone];
            }
        }
    }

    /// <summary>
    /// True after the warning step, when the next UpdatePiege call will strike.
    /// </summary>
    public bool IsPiquant()
    {
        return m_nbTours % 3 == 0;
    }

    private IEnumerator AnimationPics(int level)
    {
        yield return new WaitForSeconds(0.5f);
        m_spriteRenderer.sprite = m_inactive[level];
    }
    #endregion
}

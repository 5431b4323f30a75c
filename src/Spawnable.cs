using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for objects that take up a grid node; it holds that node and a set of shared flags.
/// Subclasses decide how they register on the grid and how they take attacks. ChuteLibre runs a
/// fall: a shrink animation alongside a destroy sequence that shows the death sprite after 0.2
/// seconds and destroys the object 0.5 seconds later.
/// </summary>
public abstract class Spawnable : MonoBehaviour
{
    public Node m_currentNode;
    public SpriteRenderer m_spriteRenderer;
    public bool m_canFly;
    public bool m_isInvisible;
    public int m_nbLife;

    public abstract void ResolveAttack(EAttackType eAttackType);
    public abstract IEnumerator SetupObjectOnGrid();

    public void RemoveFromGrid()
    {
        m_currentNode.SetObject(null);
    }

    public virtual bool CanBeTraversed()
    {
        return true;
    }

    public virtual void SetToDeathSprite()
    {
        m_spriteRenderer.sprite = GameManager.Instance.deathSprite;
    }

    public IEnumerator DestroyObjectCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        SetToDeathSprite();
        yield return new WaitForSeconds(0.5f);

        Destroy(gameObject);
    }

    public void ChuteLibre()
    {
        StartCoroutine(AnimateSize(this.transform.localScale, 0.1f, 0.5f));
        StartCoroutine(DestroyObjectCoroutine());
    }

    /// <summary>
    /// Scales from originalScale to targetSize times that scale over duration seconds, holds for
    /// 0.5 seconds, then restores the original scale; for example, size 0.1 turns scale 1 into 0.1.
    /// </summary>
    protected IEnumerator AnimateSize(Vector3 originalScale, float targetSize, float duration)
    {
        float timer = 0f;

        Vector3 targetScale = originalScale * targetSize;

        while (timer <= duration)
        {
            float alpha = timer / duration;

            transform.localScale = Vector3.Lerp(originalScale, targetScale, alpha);

            timer += Time.deltaTime;
            yield return null;
        }

        transform.localScale = targetScale;

        yield return new WaitForSeconds(0.5f);

        transform.localScale = originalScale;
    }
}

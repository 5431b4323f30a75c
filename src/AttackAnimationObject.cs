/*
 * Attack effect objects add themselves to the game manager's m_observeurs list on Start.
 * RefreshObs passes each notification to CheckDestroy, which destroys the object, and first stops
 * any coroutine stored in coroutine, while the manager's m_shortcutAnimations flag is set.
 */
using UnityEngine;

public abstract class AttackAnimationObject : MonoBehaviour, PlayerObserveur
{
    public float tempsVie;
    protected Coroutine coroutine;

    // Start is called before the first frame update
    public virtual void Start()
    {
        GameManager.Instance.m_observeurs.Add(this);
    }

    public void CheckDestroy()
    {
        // Unity's overloaded null check is true for an object that is already destroyed but still
        // on the observer list, so such an object is skipped.
        if (this == null)
        {
            return;
        }
        if (GameManager.Instance.m_shortcutAnimations)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            Destroy(gameObject);
        }
    }

    public void RefreshObs()
    {
        CheckDestroy();
    }
}

using UnityEngine;

/* A lancer après un effet instantané
 */

public class InstantEffect : MonoBehaviour
{
    /// <summary>
    /// Called at the end of an instant effect to remove its object.
    /// </summary>
    public void DestroyMe()
    {
        Destroy(gameObject);
    }
}

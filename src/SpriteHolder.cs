/*
 * Destroys its own object on the first frame where GameManager's level is not -1.
 */
using UnityEngine;

public class SpriteHolder : MonoBehaviour
{
    private void Update()
    {
        if (GameManager.Instance.m_level != -1)
            Destroy(gameObject);
    }
}

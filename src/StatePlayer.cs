using UnityEngine;

/// <summary>
/// Forwards the player state to the Animator as the integer "State", so enum values must match the
/// animator's conditions.
/// </summary>
public class StatePlayer : MonoBehaviour
{
    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void SetPlayerState(EPlayerState ePlayerState)
    {
        // SetPlayerState may run before Start has fetched the animator.
        if (animator != null)
        {
            animator.SetInteger("State", (int)ePlayerState);
        }
    }
}

/*
 * Liftable object whose Act call turns it one step through four orientations, copying the value
 * into the Animator's State integer.
 */
using UnityEngine;


public class Mirror : LiftableObject, Interactible
{
    #region Variables
    private Animator m_animator;
    public EOrientation orientation;
    #endregion

    #region Functions
    protected override void Start()
    {
        base.Start();
        m_animator = GetComponent<Animator>();
    }

    void Rotate(EOrientation n_orientation)
    {
        orientation = n_orientation;
        if (m_animator != null)
        {
            m_animator.SetInteger("State", (int)orientation);
        }
    }
    #endregion

    public void Act()
    {
        int EnumLength = 4;
        // Wraps with modulo 4, so orientation value 3 goes back to 0.
        int rotation = (1 + (int)orientation) % EnumLength;
        Rotate((EOrientation)rotation);
    }

    
}

/*
 * An inert enemy that never moves or attacks and is removed by a directional input code instead of
 * by hits. While it is in the current room and the player is in the Playing state, each frame's
 * presses go into a three-slot window. The sequence Up, Up, Left removes it from the room and
 * destroys it.
 */
using UnityEngine;

public class EmptyEnemy : Enemy {
    

    private EDirection[] m_notes = new EDirection[3];
    void Update(){
        InstantiatedRoom room = GameManager.Instance.m_currentRoom;
        if( room.m_enemiesObjects.Contains(this)){
            if(GameManager.Instance.m_player.m_playerState == EPlayerState.Playing) {
			    // Left/right and up/down are read separately, so one frame can record two notes,
			    // with the horizontal one first.
			    if (InputManager.GetLeftDown()) {
                    AddToNote(EDirection.Left);
			    }
                else if (InputManager.GetRightDown())
                {
                    AddToNote(EDirection.Right);
                }
                if (InputManager.GetUpDown())
                {
                    AddToNote(EDirection.Up);
                }
                else if (InputManager.GetDownDown())
                {
                    AddToNote(EDirection.Down);
                }
                if (m_notes[0] == EDirection.Up && m_notes[1] == EDirection.Up && m_notes[2] == EDirection.Left)
                {
                    room.RemoveEnnemy(this);
                    Destroy(this.gameObject);
                }
		    }
        }
    }


    public override bool ActMove()
    {
        return false;
    }

    public override bool ActAttack()
    {
        return false;
    }

    /// <summary>
    /// Left empty, so this enemy shows no death sprite change.
    /// </summary>
    public override void SetToDeathSprite(){
    }

    /// <summary>
    /// Fills the slots still holding None, in order, then shifts the window. Example: Up, Left, Up,
    /// Up, Left leaves the window as Up, Up, Left.
    /// </summary>
    private void AddToNote(EDirection note)
    {
        if(m_notes[0] == EDirection.None)
        {
            m_notes[0] = note;
            return;
        }
        if (m_notes[1] == EDirection.None)
        {
            m_notes[1] = note;
            return;
        }
        if(m_notes[2] == EDirection.None)
        {
            m_notes[2] = note;
            return;
        }
        m_notes[0] = m_notes[1];
        m_notes[1] = m_notes[2];
        m_notes[2] = note;
    }
}

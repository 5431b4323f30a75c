/*
 * Drives the player's character on the grid. ExecuteDirection sends each direction input to Move,
 * PlayNote or Lift, depending on the current player state, and a failed move falls through to
 * Interact. Act switches between the Moving, Playing and Lifting states, and SetPlayerState keeps
 * the HUD and the animator view in step with each change. Position is held in two places,
 * m_currentNode and the node's object slot, so every move clears the old node before filling the
 * new one. Damage comes in two steps: ResolveAttack only marks isHit, and GetDamaged later turns
 * that mark into a lost life or spent invisibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasicCharController : Spawnable
{
    /// <summary>
    /// When false, ExecuteDirection ignores every direction; GetDamaged sets it to false once life
    /// reaches 0.
    /// </summary>
    public bool m_receiveInputs = true;
    public StatePlayer m_state_view;
    /// <summary>
    /// Decides how ExecuteDirection treats a direction; change it through SetPlayerState so the HUD
    /// and animator follow.
    /// </summary>
    public EPlayerState m_playerState;

    /// <summary>
    /// Effect objects held by the character; taking an open door destroys them all and clears the
    /// list.
    /// </summary>
    public List<GameObject> m_effectTokens = new List<GameObject>();
    public List<int> m_durationTokens = new List<int>();

    /// <summary>
    /// Gates the Lift action in Act; it is set from outside through CanMoveObstacle and reset to
    /// false when a door is taken.
    /// </summary>
    private bool m_canMoveObstacle = false;

    /// <summary>
    /// The object being carried, or null. While it is set, the object is off the grid: Lift empties
    /// its old node, and a node is filled again only when the object is put down.
    /// </summary>
    private LiftableObject m_lifted;

    /// <summary>
    /// Set by ResolveAttack and used by GetDamaged, which clears it after applying the hit.
    /// </summary>
    public bool isHit = false;

    // Start is called before the first frame update
    void Start()
    {
        // Registration waits in a coroutine until the level exists, so the character joins the
        // grid some frames after Start.
        StartCoroutine(SetupObjectOnGrid());
        m_receiveInputs = true;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private bool canMove(Node node)
    {
        // A node can be entered when it is empty (IsVoid); a hole also needs m_canFly.
        return node.IsVoid() && (!node.IsHole() || m_canFly);
    }

    public void SetPosition(Node node, bool needAnimation)
    {
        float animationSpeed = 0.5f;
        // The old node is cleared first so the character is never listed on two nodes.
        m_currentNode.SetObject(null);

        if (needAnimation)
        {
            // The move coroutine keeps running, but m_currentNode changes right away, before the
            // animation ends.
            StartCoroutine(MovementMaker.MoveAnimated(transform, node.m_position, animationSpeed));
        }
        else
        {
            transform.position = node.m_position;

        }

        m_currentNode = node;
        node.SetObject(this);

        if (m_lifted != null)
        {
            if (needAnimation)
            {
                // The lifted object goes 1 above the new node, as on the instant path and in Lift.
                StartCoroutine(MovementMaker.MoveAnimated(m_lifted.transform, (Vector3)node.m_position + new Vector3(0, 1, 0), animationSpeed));
            } else
            {
                m_lifted.transform.position = transform.position + new Vector3(0, 1, 0);
            }
        }
    }

    public bool ExecuteDirection(EDirection direction)
    {
        // Returns true only for a successful move or a note that AddNote accepts.
        if (!m_receiveInputs)
        {
            return false;
        } else
        {
            switch (m_playerState)
            {
                case EPlayerState.Moving:
                    if (!Move(direction))
                    {
                        // A blocked move counts as pushing against the target, so Interact can act
                        // on whatever is in the way.
                        Interact(direction);
                        return false;
                    } else
                    {
                        return true;
                    }

                case EPlayerState.Playing:
                    return PlayNote(direction);

                case EPlayerState.Lifting:
                    Lift(direction);
                    return false;

                default:
                    return false;
            }
        }
        
    }

    public bool Move(EDirection direction)
    {
        if (direction == EDirection.None)
            return false;

        Node nodeToTarget = GameManager.Instance.m_customGrid.GetDirectionNode(m_currentNode, direction);


        if(nodeToTarget != null && canMove(nodeToTarget)) // on RECUPERE LA NODE CIBLE
        {
            SetPosition(nodeToTarget, false);
            return true;
        }

        // A null nodeToTarget (the grid's edge) blocks the move. Doors cannot be taken while
        // carrying an object.
        if (nodeToTarget != null && nodeToTarget.GetObject() != null && (object)m_lifted == null)
        {
            if (nodeToTarget.GetObject().GetType() == typeof(Door))
            {
                if (nodeToTarget.GetObject().GetComponent<Door>().m_isOpen)
                {
                    // The character lands two nodes past the door node, skipping the node directly
                    // behind the door.
                    Node doubleNodeToTarget = GameManager.Instance.m_customGrid.GetDirectionNode(GameManager.Instance.m_customGrid.GetDirectionNode(nodeToTarget, direction), direction);

                    SetPosition(doubleNodeToTarget, false);
                    // Going through a door removes the obstacle and flight abilities and every
                    // effect token.
                    m_canMoveObstacle = false;
                    m_canFly = false;

                    foreach (GameObject gameObject in m_effectTokens)
                    {
                        Destroy(gameObject);
                    }
                    m_effectTokens.Clear();

                    nodeToTarget.GetObject().GetComponent<Door>().TakeDoor();
                    GameManager.Instance.m_hud.fullMap.SetMap(GameManager.Instance.m_currentRoom, direction);
                }
            }
        }

        // Taking a door also returns false, so ExecuteDirection then runs Interact from the new
        // position.
        return false;
    }

    public void SetPlayerState(EPlayerState ePlayerState)
    {
        // The two HUD calls bracket the Playing state: notes are shown on entering it and the
        // music screen is left on leaving it. Setting Playing while already Playing makes both
        // calls.
        if (ePlayerState == EPlayerState.Playing)
        {
            GameManager.Instance.m_hud.ActivateNotes();
        }

        if (m_playerState == EPlayerState.Playing)
        {
            GameManager.Instance.m_hud.GetOutOfMusicScreen();
        }

        m_playerState = ePlayerState;

        // Envoyer le state à l'animateur
        m_state_view.SetPlayerState(m_playerState);
    }

    /// <summary>
    /// Every path returns false. Music toggles Playing on and off and clears the notes on the way
    /// out. Lift toggles Lifting only when m_canMoveObstacle is set. Interract and any other action
    /// change nothing.
    /// </summary>
    public bool Act(EAction action)
    {
        if (action == EAction.Music)
        {
            if (m_playerState == EPlayerState.Playing)
            {
                SetPlayerState(EPlayerState.Moving);
                GameManager.Instance.ClearNotes();
            }
            else
            {
                SetPlayerState(EPlayerState.Playing);
            }

            return false;
        }

        if (action == EAction.Interract)
        {
            return false;
        }

        if (m_canMoveObstacle)
        {
            if (action == EAction.Lift)
            {
                if (m_playerState == EPlayerState.Lifting)
                {
                    SetPlayerState(EPlayerState.Moving);
                }
                else
                {
                    SetPlayerState(EPlayerState.Lifting);
                }

                return false;
            }
        }

        return false;
    }

    public bool PlayNote(EDirection direction)
    {
        return GameManager.Instance.AddNote(direction);
    }

    public void Interact(EDirection direction)
    {
        // With nothing carried, the object on the node in the given direction is acted on if it is
        // Interactible. While carrying, the carried object itself is acted on and the direction is
        // ignored.
        if (m_lifted == null)
        {
            Node nodeToTarget = GameManager.Instance.m_customGrid.GetDirectionNode(m_currentNode, direction);

            if (nodeToTarget != null)
            {
                if (nodeToTarget.GetObject() != null)
                {
                    if (nodeToTarget.GetObject() is Interactible)
                    {
                        (nodeToTarget.GetObject() as Interactible).Act();
                    }
                }
            }
        }
        else if (m_lifted is Interactible)
        {
            (m_lifted as Interactible).Act();
        }
    }

    /// <summary>
    /// Picks up when the target node holds a LiftableObject and nothing is carried, and puts down
    /// when the target is empty and walkable. Each success calls Act(Lift) to flip the state. Lift
    /// only runs in the Lifting state, so the flip returns the character to Moving, as long as
    /// m_canMoveObstacle is still set.
    /// </summary>
    public void Lift(EDirection direction)
    {
        Node nodeToTarget = GameManager.Instance.m_customGrid.GetDirectionNode(m_currentNode, direction);

        if (nodeToTarget != null)
        {
            if (nodeToTarget.GetObject() != null)
            {
                if (m_lifted == null)
                {
                    if (nodeToTarget.GetObject() is LiftableObject)
                    {
                        m_lifted = nodeToTarget.GetObject() as LiftableObject;

                        m_lifted.transform.position = transform.position + new Vector3(0, 1, 0);
                        // The object is drawn in front while carried (sorting order 3) and goes
                        // back to order 1 when put down.
                        m_lifted.GetComponent<SpriteRenderer>().sortingOrder = 3;
                        nodeToTarget.SetObject(null);
                        Act(EAction.Lift);
                    }
                }
            }
            else if (m_lifted != null)
            {
                if (nodeToTarget.m_walkable)
                {
                    // Si il y'a pas de porte adjacente, on peut poser l'objet.
                    bool canPutDown = true;

                    // A door on any node next to the target blocks the drop.
                    foreach (EDirection directionCardinale in GameManager.pointsCardinaux)
                    {
                        if (GameManager.Instance.m_customGrid.GetDirectionNode(nodeToTarget, directionCardinale).GetObject() is Door)
                        {
                            canPutDown = false;
                        }
                    }

                    if (canPutDown)
                    {
                        nodeToTarget.SetObject(m_lifted);
                        // The object's own node reference is restored here, because it was not
                        // updated while carried.
                        m_lifted.m_currentNode = nodeToTarget;
                        m_lifted.transform.position = nodeToTarget.m_position;
                        m_lifted.GetComponent<SpriteRenderer>().sortingOrder = 1;
                        m_lifted = null;
                        Act(EAction.Lift);
                    }
        
                }
            }
        }
    }

    public bool IsPlaying()
    {
        return m_playerState == EPlayerState.Playing;
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        if (eAttackType == EAttackType.Chute)
        {
            // A fall (Chute) also shrinks the sprite to a tenth of its size and back; every attack
            // type sets isHit.
            StartCoroutine(AnimateSize(transform.localScale, 0.1f, 0.5f));
        }
        isHit  = true;
    }

    public void GetDamaged()
    {
        // One hit costs one life; if invisibility is active, the hit costs the invisibility
        // instead and life is unchanged. SetLife clamps to 0..3, so a hit at 1 life gives 0, and
        // the character stops taking inputs.
        if (isHit && !m_isInvisible)
        {
            GameManager gm = GameManager.Instance;
            gm.GetPlayerStats().SetLife(gm.GetPlayerStats().GetLife() - 1);

            if (gm.GetPlayerStats().GetLife() == 0)
            {
                m_receiveInputs = false;
                GetComponent<Animator>().SetBool("IsDead", true);
            } 

            isHit = false;
        }
        else if (isHit && m_isInvisible)
        {
            m_isInvisible = false;
            isHit = false;
            GetComponent<Animator>().SetBool("Invis", false);
        }
    }

    public void CanMoveObstacle(bool canMove)
    {
        m_canMoveObstacle = canMove;
    }

    public override IEnumerator SetupObjectOnGrid()
    {
        // Polls once per frame until the level is built, then registers on the node under the
        // character's position.
        while (!GameManager.Instance.levelCreated)
        {
            yield return null;
        }

        m_currentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);
    }

    public EPlayerState GetPlayerState()
    {
        return m_playerState;
    }

    // Game over

    public void GameOver()
    {
        StartCoroutine(GameOverCoroutine());
    }

    private IEnumerator GameOverCoroutine()
    {
        // The save is written with canContinue false before the fade, so a run that has ended
        // cannot be continued; the flag keeps it so when the program quits on the game over.
        GameManager.Instance.m_canContinue = false;
        SaveSystem.SavePlayer(GameManager.Instance.m_playerStats, false);

        yield return new WaitForSeconds(1f);

        Animator fadeAnimator = GameObject.Find("BlackFade").GetComponent<Animator>();

        fadeAnimator.SetTrigger("FadeIn");
        // The animator takes the trigger at its next update, so the fade's state is read a frame on.
        yield return null;

        // Waits for the fade clip's length plus half a second, then stops the music and loads the
        // game-over scene.
        yield return new WaitForSeconds(fadeAnimator.GetCurrentAnimatorStateInfo(0).length + 0.5f);

        SoundManager.Instance.StopAllMusic();
        SceneManager.Instance.LoadGameOver();
    }
}

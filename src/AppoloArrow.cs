/*
 * Locks player input, works out an etage index from the game level and glides this object to a
 * fixed point, then waits one second, places itself on the grid two nodes below the player, shows
 * its first dialogue and gives input back. Each later Act shows the next dialogue for the same
 * etage, holding on the third. On chosen dialogues it also adds a partition to the known list if
 * the matching CustomDictionary entry is not already there. The dialogue table is filled in the
 * constructor and keyed by etage and dialogue index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppoloArrow : Spawnable, Interactible
{
    public float m_speed;
    public bool m_finished;

    /// <summary>
    /// Stays between 0 and 2 because NextDialogue clamps it, so once the third dialogue is reached
    /// it repeats on every later Act.
    /// </summary>
    private int m_currentDialogue;
    private int m_currentEtage;
    
    /// <summary>
    /// Keys are Vector2 built from whole numbers, so a lookup must use the same values; a pair not
    /// added in the constructor throws KeyNotFoundException in Act.
    /// </summary>
    private Dictionary<Vector2, int> m_dialogues;

    private UIDialogue uiDialogue;

    // Start is called before the first frame update
    private void Start()
    {
        // Input stays off until MoveToward has placed the arrow and shown the first dialogue.
        GameManager.Instance.m_player.m_receiveInputs = false;
        uiDialogue = GameManager.Instance.m_hud.uiDialogue;
        m_currentDialogue = 0;
        int level = GameManager.Instance.m_level;
        // Maps level to etage: 0 or below gives 0, 1–2 gives 1, 3–4 gives 2, 5–6 gives 3, 7 and up
        // gives 4; for example level 4 fails the first two tests and passes level < 5, giving 2.
        m_currentEtage = level <= 0 ? 0 : level < 3 ? 1 : level < 5 ? 2 : level < 7 ? 3 : 4;
        StartCoroutine(MoveToward(new Vector3(0.0f, -3.2f)));
    }

    IEnumerator MoveToward(Vector3 location)
    {
        Vector2 direction = (location - transform.position).normalized;
        // The target is the lower clamp bound and the start the upper on each axis, so a step
        // cannot carry past the target when the target lies left of and below the start.
        float minX = location.x;
        float maxX = transform.position.x;
        float minY = location.y;
        float maxY = transform.position.y;
        // Stops within 0.1 units of the target; the exact position is set after the loop.
        while ((location - transform.position).magnitude > 0.1f)
        {
            // Distance per frame is m_speed times frame time, e.g. 30 × 1/60 s = 0.5 units.
            Vector3 vect = (location - transform.position).normalized * m_speed * Time.deltaTime;
            transform.position = new Vector3(Mathf.Clamp(transform.position.x + vect.x, minX, maxX),
                                           Mathf.Clamp(transform.position.y + vect.y, minY, maxY), transform.position.z);

            yield return null;
        }

        transform.position = location;
        m_finished = true;

        yield return new WaitForSeconds(1.0f);
        // The arrow must be on its grid node before Act runs, and input returns only after the
        // first dialogue has been opened.
        SetupArrow();
        Act();
        GameManager.Instance.m_player.m_receiveInputs = true;
    }

    public void Act()
    {
        uiDialogue.SetImage(transform.GetComponent<SpriteRenderer>().sprite);
        uiDialogue.SetSize(600, 500);
        GameManager.Instance.m_hud.uiDialogue
            .EnableUIDialogue(m_dialogues[new Vector2(m_currentEtage, m_currentDialogue)], false);

        // Only the first dialogue of an etage gives a partition: etage 0 gives entry 0, 1 gives 2,
        // 2 gives 6, 3 gives 4; each Contains check stops a second copy.
        if (m_currentDialogue == 0)
        {
            if (m_currentEtage == 0 && !GameManager.Instance.m_knownPartitions.Contains(CustomDictionary.m_partitions[0]))
            {
                GameManager.Instance.m_knownPartitions.Add(CustomDictionary.GetPartition(0));
            }
            else if (m_currentEtage == 1 && !GameManager.Instance.m_knownPartitions.Contains(CustomDictionary.m_partitions[2]))
            {
                GameManager.Instance.m_knownPartitions.Add(CustomDictionary.GetPartition(2));
            }
            else if (m_currentEtage == 2 && !GameManager.Instance.m_knownPartitions.Contains(CustomDictionary.m_partitions[6]))
            {
                GameManager.Instance.m_knownPartitions.Add(CustomDictionary.GetPartition(6));
            }
            else if (m_currentEtage == 3 && !GameManager.Instance.m_knownPartitions.Contains(CustomDictionary.m_partitions[4]))
            {
                GameManager.Instance.m_knownPartitions.Add(CustomDictionary.GetPartition(4));
            }
        }

        // Because the index clamps at 2, this test passes on every Act from the third one on, and
        // the Contains check keeps it to one add.
        if (m_currentEtage == 4 && m_currentDialogue == 2
            && !GameManager.Instance.m_knownPartitions.Contains(CustomDictionary.m_partitions[8]))
        {
            GameManager.Instance.m_knownPartitions.Add(CustomDictionary.GetPartition(8));
        }

        // Advancing after the display means the next Act shows the following entry.
        NextDialogue();
        GameManager.Instance.m_player.SetPlayerState(EPlayerState.Moving);
    }

    public void NextDialogue()
    {
        // Sequence over calls: 0 → 1 → 2 → 2.
        m_currentDialogue++;
        if (m_currentDialogue > 2)
        {
            m_currentDialogue = 2;
        }
    }

    public void SetupArrow()
    {
        // Two Down steps from the player's node; both nodes must exist, since the second one is
        // used without a null check.
        Node tmpNode = GameManager.Instance.m_customGrid.GetDirectionNode(GameManager.Instance.m_player.m_currentNode, EDirection.Down);
        Node nextNode = GameManager.Instance.m_customGrid.GetDirectionNode(tmpNode, EDirection.Down);
        nextNode.SetObject(this);
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        return;
    }

    /// <summary>
    /// Waits for levelCreated so the grid node lookup runs only once the level exists.
    /// </summary>
    public override IEnumerator SetupObjectOnGrid()
    {
        while (!GameManager.Instance.levelCreated)
        {
            yield return null;
        }

        m_currentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);
    }

    public AppoloArrow()
    {
        // Default speed; MoveToward multiplies it by frame time.
        m_speed = 30.0f;
        m_dialogues = new Dictionary<Vector2, int>();

        // First : Etage
        // Second : Dialogue
        // Value : Dialog Number
        m_dialogues.Add(new Vector2(0, 0), 16);
        m_dialogues.Add(new Vector2(0, 1), 19);
        m_dialogues.Add(new Vector2(0, 2), 20);
        
        m_dialogues.Add(new Vector2(1, 0), 21);
        m_dialogues.Add(new Vector2(1, 1), 22);
        m_dialogues.Add(new Vector2(1, 2), 23);

        m_dialogues.Add(new Vector2(2, 0), 24);
        m_dialogues.Add(new Vector2(2, 1), 25);
        m_dialogues.Add(new Vector2(2, 2), 26);
        
        m_dialogues.Add(new Vector2(3, 0), 27);
        m_dialogues.Add(new Vector2(3, 1), 28);
        m_dialogues.Add(new Vector2(3, 2), 29);

        m_dialogues.Add(new Vector2(4, 0), 30);
        m_dialogues.Add(new Vector2(4, 1), 31);
        m_dialogues.Add(new Vector2(4, 2), 32);
    }
}

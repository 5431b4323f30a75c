/*
 * A vendor figure that sells the partition at index 3 for 5 oboles through a dialogue. Start
 * checks whether the player already knows that partition and sets sold, which chooses the opening
 * dialogue: 15 once sold, 11 otherwise. PayPartition is registered as the dialogue callback and
 * returns the id of the next dialogue. The figure registers itself on its grid node only after the
 * level exists, and attacks have no effect on it.
 */
using System.Collections;
using UnityEngine;

public class MrBomb : Spawnable, Interactible
{

    private GameManager gameManager = GameManager.Instance;
    private UIDialogue uiDialogue;
    private bool sold;
    private void Start()
    {
        uiDialogue = gameManager.m_hud.uiDialogue;
        StartCoroutine(SetupObjectOnGrid());

        // The stored sold state persists across visits, because learned partitions stay in
        // m_knownPartitions.
        if (gameManager.m_knownPartitions.Contains(CustomDictionary.m_partitions[3]))
        {
            sold = true;
        }
        else
            sold = false;
    }
    public void Act()
    {
        uiDialogue.SetImage(transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        uiDialogue.SetSize(600, 500);
        uiDialogue.AddCallback(PayPartition);
        if (sold)
            uiDialogue.EnableUIDialogue(15);
        else
            uiDialogue.EnableUIDialogue(11);
        gameManager.m_player.SetPlayerState(EPlayerState.Moving);
    }
    public override void ResolveAttack(EAttackType eAttackType)
    {
    }
    public override IEnumerator SetupObjectOnGrid()
    {
        while (!GameManager.Instance.levelCreated)
        {
            yield return null;
        }
        m_currentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);
    }
    /// <summary>
    /// Choice 1 accepts the offer. The result is 12 after a purchase, 13 when fewer than 5 oboles
    /// remain, and 14 for any other choice.
    /// </summary>
    public int PayPartition(int choice)
    {
        if (choice == 1)
        {
            // Exactly 5 oboles is enough; for example, 7 leaves 2.
            if (gameManager.m_playerStats.m_nbOboles >= 5)
            {
                gameManager.m_playerStats.m_nbOboles -= 5;
                GameManager.Instance.m_knownPartitions.Add(CustomDictionary.GetPartition(3));
                sold = true;
                return 12;
            }
            return 13;
        }
        return 14;
    }
}

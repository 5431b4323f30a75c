/*
 * A vendor figure that offers the partition at index 5 for 10 oboles in a dialogue. Start sets
 * sold from whether that partition is already known; Act then shows dialogue 10 if it is, and 6 if
 * not. PayPartition is the dialogue's callback and returns the next dialogue's id. Like the other
 * figures, it sets itself on its grid node once the level exists and takes no effect from attacks.
 */
using System.Collections;
using UnityEngine;

public class MrOeil : Spawnable, Interactible
{

    private GameManager gameManager = GameManager.Instance;
    private UIDialogue uiDialogue;
    private bool sold;
    private void Start()
    {
        uiDialogue = gameManager.m_hud.uiDialogue;
        StartCoroutine(SetupObjectOnGrid());
        if (gameManager.m_knownPartitions.Contains(CustomDictionary.m_partitions[5]))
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
            uiDialogue.EnableUIDialogue(10);
        else
            uiDialogue.EnableUIDialogue(6);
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
    /// Returns 7 after a purchase, 8 when the player has fewer than 10 oboles, and 9 when the
    /// choice is anything other than 1.
    /// </summary>
    public int PayPartition(int choice)
    {
        if (choice == 1)
        {
            // A player with exactly 10 oboles can buy and is left with 0.
            if (gameManager.m_playerStats.m_nbOboles >= 10)
            {
                gameManager.m_playerStats.m_nbOboles -= 10;
                GameManager.Instance.m_knownPartitions.Add(CustomDictionary.GetPartition(5));
                // Marking the partition sold switches the next visit to the already-sold dialogue.
                sold = true;
                return 7;
            }
            return 8;
        }
        return 9;
    }
}

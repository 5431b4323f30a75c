/*
 * An interactable figure that waits until the level exists, registers itself on its grid node and
 * ignores attacks. Act sets the dialogue portrait and size, then picks a dialogue by level. On
 * level -1 the callback is NextStage directly. On paying levels PayCharon receives the player's
 * choice and, after taking one obole, chains NextStage. NextStage starts NextLevel, which blocks
 * player input, grows the circle's blend shape and then asks the game manager for the next level.
 */
using System.Collections;
using UnityEngine;

public class Charon : Spawnable, Interactible
{

    private GameManager gameManager = GameManager.Instance;
    private UIDialogue uiDialogue;
    /// <summary>
    /// Dialogue ids that PayCharon returns: dial1 after paying, dial2 when the player has no obole,
    /// dial3 when the offer is declined.
    /// </summary>
    private int dial1 = 36;
    private int dial2 = 37;
    private int dial3 = 38;
    private void Start()
    {
        uiDialogue = gameManager.m_hud.uiDialogue;
        StartCoroutine(SetupObjectOnGrid());
    }
    public void Act()
    {
        int currentLevel = GameManager.Instance.m_level;
        uiDialogue.SetImage(GetComponentInChildren<SpriteRenderer>().sprite);
        uiDialogue.SetSize(600, 1000);

        // Levels 2, 4 and 6 offer payment; on levels 4 and 6 a player without coins gets the same
        // offer with no payment behind it. Any other level shows no dialogue.
        if (currentLevel == -1)
        {
            // Level -1 asks for no payment; the callback goes straight to NextStage.
            uiDialogue.AddCallback(NextStage);
            uiDialogue.EnableUIDialogue(34);
        }
        else if (currentLevel == 2)
        {

            uiDialogue.AddCallback(PayCharon);
            uiDialogue.EnableUIDialogue(39);
        }
        else if (GameManager.Instance.m_playerStats.GetOboles() >= 1)
        {
            Debug.Log(currentLevel);
            if (currentLevel == 4)
            {
                uiDialogue.AddCallback(PayCharon);
                uiDialogue.EnableUIDialogue(40);
            }
            else if (currentLevel == 6)
            {
                uiDialogue.AddCallback(PayCharon);
                uiDialogue.EnableUIDialogue(41);
            }
        }
        else
        {
            if (currentLevel == 4)
            {
                uiDialogue.EnableUIDialogue(40);
            }
            else if (currentLevel == 6)
            {
                uiDialogue.EnableUIDialogue(41);
            }
        }
    }
    public override IEnumerator SetupObjectOnGrid()
    {
        while (!GameManager.Instance.levelCreated)
        {
            yield return null;
        }
        // The node under Charon's world position gets Charon as its object, which blocks or marks
        // that cell.
        m_currentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);
    }
    /// <summary>
    /// Empty override: attacks have no effect on Charon.
    /// </summary>
    public override void ResolveAttack(EAttackType eAttackType)
    {
    }
    private int NextStage(int value)
    {
        StartCoroutine(NextLevel());
        return 0;
    }
    private IEnumerator NextLevel()
    {
        // Input stays off for the whole transition, so the player cannot act while the circle
        // animates.
        GameManager.Instance.m_player.m_receiveInputs = false;
        SkinnedMeshRenderer circle = GameManager.Instance.m_circle;
        // The weight rises by 100 per second, so the animation takes about one second; at 60
        // frames per second each frame adds about 1.67.
        float radius = 0f;

        while (radius <= 100f)
        {
            circle.SetBlendShapeWeight(0, radius);
            radius += 100f * Time.deltaTime;
            yield return null;
        }
        // The loop stops once radius passes 100 and the last weight it set may be below that, so
        // the full weight is set explicitly before the level changes.
        circle.SetBlendShapeWeight(0, 100f);
        GameManager.Instance.NextLevel();

    }
    private int PayCharon(int choice)
    {
        if (choice == 1)
        {
            PlayerStats ps = GameManager.Instance.m_playerStats;
            // The coins are checked again because level 2 makes the offer without checking whether
            // the player has any.
            if (ps.GetOboles() >= 1)
            {
                ps.SetOboles(ps.GetOboles() - 1);
                // After payment the follow-up dialogue's callback moves the player on to the next
                // stage.
                uiDialogue.AddCallback(NextStage);
                return dial1;
            }
            return dial2;
        }
        return dial3;
    }
}

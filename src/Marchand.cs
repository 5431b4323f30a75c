/*
 * A shop stand placed on the grid once the level exists. It occupies its own cell and the cells to
 * its left and right, ignores attacks, and opens the merchant screen when the player interacts
 * with it.
 */
using System.Collections;
using UnityEngine;

public class Marchand : Spawnable, Interactible
{

    private GameManager gameManager = GameManager.Instance;
    private UIDialogue uiDialogue;
    private void Start()
    {
        uiDialogue = gameManager.m_hud.uiDialogue;
        StartCoroutine(SetupObjectOnGrid());
    }
    public void Act()
    {
        // Called without a partition, so the merchant screen hides its third article.
        GameManager.Instance.m_uiMarchand.EnableUIMarchand();
    }
    public override IEnumerator SetupObjectOnGrid()
    {
        while (!gameManager.levelCreated)
        {
            yield return null;
        }
        m_currentNode = gameManager.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);
        // Both neighbour nodes get this object too, so interacting from any of the three cells
        // reaches the stand.
        Node gauche = gameManager.m_customGrid.GetDirectionNode(m_currentNode, EDirection.Left);
        Node droite = gameManager.m_customGrid.GetDirectionNode(m_currentNode, EDirection.Right);
        gauche.SetObject(this);
        droite.SetObject(this);
    }
    public override void ResolveAttack(EAttackType eAttackType)
    {
    }
}

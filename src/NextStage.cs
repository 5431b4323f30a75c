/*
 * Exit marker whose sprite follows the current zone; after registering on the grid it watches the
 * eight nodes around its own. When the player stands on one of them it disables input, grows a
 * screen circle and asks GameManager for the next level, once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NextStage : Spawnable
{
    #region Variables
    public List<Node> m_concernedNodes;
    // Boolean to check if we havnt already initialize dungeon
    bool alreadyExecuted;
    public Sprite[] m_sprites;
    SkinnedMeshRenderer m_circle;
    #endregion

    private void Awake()
    {
        m_concernedNodes = new List<Node>();
        alreadyExecuted = false;
        int level = GameManager.Instance.m_level;
        int zone = level <= 0 ? 0 : level < 3 ? 1 : level < 5 ? 2 : level < 7 ? 3 : 4;
        GetComponent<SpriteRenderer>().sprite = m_sprites[zone];
        m_circle = GameManager.Instance.m_circle;
        StartCoroutine(SetupObjectOnGrid());
    }

    void Update()
    {
        foreach(Node node in m_concernedNodes)
        {
            // alreadyExecuted stops the transition coroutine from starting again on later frames
            // while the player stays in range.
            if (!alreadyExecuted && node == GameManager.Instance.m_player.m_currentNode)
            {
                StartCoroutine(NextLevel());
                alreadyExecuted = true;
            }
        }
        
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
       
    }

    public override IEnumerator SetupObjectOnGrid()
    {
        while (!GameManager.Instance.levelCreated) { yield return null; }

        CustomGrid grid = GameManager.Instance.m_customGrid;
        
        m_currentNode = grid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);

        m_concernedNodes.Add(grid.GetLeftNode(m_currentNode));
        m_concernedNodes.Add(grid.GetRightNode(m_currentNode));
        m_concernedNodes.Add(grid.GetUpNode(m_currentNode));
        m_concernedNodes.Add(grid.GetDownNode(m_currentNode));
        // Diagonal neighbours are reached through a side neighbour, forming a 3x3 ring; the
        // marker's own node is not included.
        m_concernedNodes.Add(grid.GetUpNode(grid.GetLeftNode(m_currentNode)));
        m_concernedNodes.Add(grid.GetDownNode(grid.GetLeftNode(m_currentNode)));
        m_concernedNodes.Add(grid.GetUpNode(grid.GetRightNode(m_currentNode)));
        m_concernedNodes.Add(grid.GetDownNode(grid.GetRightNode(m_currentNode)));
    }

    private IEnumerator NextLevel()
    {
        GameManager.Instance.m_player.m_receiveInputs = false;
        float radius = 0;
        // Blend shape 0 rises by 100 per second, so the circle takes about one second; the last
        // value set inside the loop can be below 100, hence the final set.
        while(radius <= 100)
        {
            m_circle.SetBlendShapeWeight(0, radius);
            radius += 100 * Time.deltaTime;
            yield return null;
        }
        m_circle.SetBlendShapeWeight(0, 100);

        GameManager.Instance.NextLevel();
    }
}

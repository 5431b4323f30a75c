/*
 * Builds a grid of Nodes centered on an origin and classifies each node from the tile under it:
 * walkable on the current tier's ground tile and flyable on its pit tile. Nodes are stored column
 * by column in one list, and the neighbour getters find left, right, up and down by index
 * arithmetic on that layout, so the list must not be reordered. BuildGrid must run before any
 * lookup, and ChangeNodesWalkingState refreshes the flags after the tilemap changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class CustomGrid
{
    private Vector2 m_origine;
    private int m_gridSizeX;
    private int m_gridSizeY;
    private float m_nodeSize;

    public List<Node> m_nodes = new List<Node>();

    /// <summary>
    /// Sizes are forced odd so that one node sits on the origin: 10 by 8 becomes 11 by 9. A size of
    /// 0 logs the error but, being even, becomes 1. Negative sizes stay negative, and BuildGrid
    /// then does nothing.
    /// </summary>
    public CustomGrid(Vector2 origin, int gridSizeX, int gridSizeY, float nodeSize)
    {
        if (gridSizeX <= 0 || gridSizeY <= 0)
        {
            Debug.LogError("! Grid size x and grid size y should be > 0 but aren't !");
        }

        if (gridSizeX % 2 == 0 && gridSizeY % 2 == 0)
        {
            gridSizeX += 1;
            gridSizeY += 1;
        }
        else if (gridSizeX % 2 == 0)
        {
            gridSizeX += 1;
        }
        else if (gridSizeY % 2 == 0)
        {
            gridSizeY += 1;
        }

        m_origine = origin;
        m_gridSizeX = gridSizeX;
        m_gridSizeY = gridSizeY;
        m_nodeSize = nodeSize;
    }

    public void DrawDebug()
    {
        foreach (Node node in m_nodes)
        {
            node.Draw();
        }

    }

    /// <summary>
    /// For an odd size n, each loop runs from -(n-1)/2 to (n-1)/2; for example, 11 gives -5..5.
    /// Because y is the inner loop, a node's index is column * m_gridSizeY + row. Tiles matching
    /// neither ground nor pit, and empty cells, leave both flags false.
    /// </summary>
    public void BuildGrid()
    {
        int level = GameManager.Instance.m_level;
        if (m_nodeSize > 0 && m_gridSizeX > 0 && m_gridSizeY > 0)
        {
            m_nodes.Clear();
            for (int x = -m_gridSizeX / 2; x < m_gridSizeX / 2 + 1; x++)
            {
                for (int y = -m_gridSizeY / 2; y < m_gridSizeY / 2 + 1; y++)
                {
                    Tilemap map = GameManager.Instance.m_tilemap;
                    Vector2 pos = new Vector2(x * m_nodeSize, y * m_nodeSize) + m_origine;
                    RuleTile tile = map.GetTile<RuleTile>(map.WorldToCell(pos));
                    bool walkable = (tile == CustomDictionary.GroundTile(level));
                    bool flyable = (tile == CustomDictionary.PitTile(level));
                    Node node = new Node(pos, m_nodeSize, walkable, flyable);
                    m_nodes.Add(node);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the node list and its order and updates only the two flags from the tile now at each
    /// position.
    /// </summary>
    public void ChangeNodesWalkingState()
    {
        int level = GameManager.Instance.m_level;
        foreach (Node node in m_nodes)
        {
            Tilemap map = GameManager.Instance.m_tilemap;
            RuleTile tile = map.GetTile<RuleTile>(map.WorldToCell(node.m_position));
            bool walkable = (tile == CustomDictionary.GroundTile(level));
            bool flyable = (tile == CustomDictionary.PitTile(level));
            node.m_walkable = walkable;
            node.m_flyable = flyable;
        }
    }

    /// <summary>
    /// node must belong to this grid. A column holds m_gridSizeY nodes, so indices below that form
    /// the first column, which has no left neighbour.
    /// </summary>
    public Node GetLeftNode(Node node)
    {
        int index = m_nodes.IndexOf(node);

        if (index < m_gridSizeY)
        {
            return null;
        }
        return m_nodes[index - m_gridSizeY];
    }

    public Node GetRightNode(Node node)
    {
        int index = m_nodes.IndexOf(node);

        if (index >= m_gridSizeY * (m_gridSizeX - 1))
        {
            return null;
        }
        return m_nodes[index + m_gridSizeY];
    }

    /// <summary>
    /// Row grows with index inside a column, so a column's last entry has no up neighbour.
    /// </summary>
    public Node GetUpNode(Node node)
    {
        int index = m_nodes.IndexOf(node);

        if (index % m_gridSizeY == m_gridSizeY - 1)
        {
            return null;
        }
        return m_nodes[index + 1];
    }

    public Node GetDownNode(Node node)
    {
        int index = m_nodes.IndexOf(node);

        if (index % m_gridSizeY == 0)
        {
            return null;
        }
        return m_nodes[index - 1];
    }

    /// <summary>
    /// Returns up to four orthogonal neighbours in the order left, right, up, down; edge nodes get
    /// fewer.
    /// </summary>
    public List<Node> GetNeighbours(Node node)
    {
        List<Node> result = new List<Node>();
        Node left = GetLeftNode(node);
        Node right = GetRightNode(node);
        Node up = GetUpNode(node);
        Node down = GetDownNode(node);
        if (left != null)
        {
            result.Add(left);
        }
        if (right != null)
        {
            result.Add(right);
        }
        if (up != null)
        {
            result.Add(up);
        }
        if (down != null)
        {
            result.Add(down);
        }
        return result;
    }

    /// <summary>
    /// EDirection.None returns the node itself.
    /// </summary>
    public Node GetDirectionNode(Node node, EDirection direction)
    {
        switch (direction)
        {
            case EDirection.Left:
                return GetLeftNode(node);

            case EDirection.Right:
                return GetRightNode(node);

            case EDirection.Up:
                return GetUpNode(node);

            case EDirection.Down:
                return GetDownNode(node);

            case EDirection.None:
                return node;

            default:
                return null;
        }
    }

    /// <summary>
    /// Matches only a node's stored position, so position must lie on the grid spacing; returns
    /// null otherwise.
    /// </summary>
    public Node GetNodeAtPosition(Vector2 position)
    {
        foreach (Node node in m_nodes)
        {
            if(node.m_position == position)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Treats each node position as the top-left corner of its cell. Example: with size 1 and a
    /// node at (2, 3), the point (2.5, 2.5) matches. Returns the first match in list order, or
    /// null.
    /// </summary>
    public Node GetNodeAtUnprecisePosition(Vector2 position)
    {
        foreach (Node node in m_nodes)
        {
            if (position.x >= node.m_position.x
                && position.x < node.m_position.x + m_nodeSize
                && position.y <= node.m_position.y
                && position.y > node.m_position.y - m_nodeSize)
            {
                return node;
            }
        }
        return null;
    }
}

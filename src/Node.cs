/*
 * Grid cell used for movement and pathfinding: it holds its world centre and size, walk and fly
 * flags, path costs with a parent link, and at most one object, one trap and one collectable. The
 * query methods combine the flags with these slots, while SetObject and SetPiege attach occupants
 * and also notify trap doors and link the trap back to the node.
 */
using UnityEngine;

public class Node
{
    #region Variables
    public Vector2 m_position;
    public float m_size;
    public bool m_walkable = true;
    public bool m_flyable = true;
    public float m_gCost;
    public float m_hCost;
    public Node m_parent;
    private Spawnable m_object;
    private Piege m_piege;
    public CollectableObject m_collectable;
    #endregion

    /// <summary>
    /// Sum of the two costs, for example g 3 and h 4 give 7.
    /// </summary>
    public float m_fCost
    {
        get { return m_gCost + m_hCost; }
    }

    #region Functions
    public Node(Vector2 position, float size, bool walkable = true, bool flyable = true)
    {
        m_position = position;
        m_size = size;
        m_walkable = walkable;
        m_flyable = flyable;
    }

    public Spawnable GetObject()
    {
        return m_object;
    }

    /// <summary>
    /// Null clears the slot. A non-flying object arriving on a node whose trap is a Trappe is
    /// reported to that trap.
    /// </summary>
    public void SetObject(Spawnable obj)
    {
        m_object = obj;
        if (obj == null)
        {
            return;
        }
        if (obj.m_canFly == true)
        {
            return;
        }
        if (m_piege != null)
        {
            Trappe piege = m_piege as Trappe;
            if(piege != null)
            {
                piege.isOnTrappe(this);
            }
        }
    }

    /// <summary>
    /// One-second debug outline: four edges plus the top-left to bottom-right diagonal, red when
    /// IsVoid is true.
    /// </summary>
    public void Draw()
    {
        Color color;
        if (IsVoid())
        {
            color = Color.red;
        }
        else
        {
            color = Color.green;
        }

        Debug.DrawLine(GetCornerPosition(0), GetCornerPosition(1), color, 1f);
        Debug.DrawLine(GetCornerPosition(0), GetCornerPosition(2), color, 1f);
        Debug.DrawLine(GetCornerPosition(1), GetCornerPosition(3), color, 1f);
        Debug.DrawLine(GetCornerPosition(2), GetCornerPosition(3), color, 1f);
        Debug.DrawLine(GetCornerPosition(0), GetCornerPosition(3), color, 1f);
    }

    private Vector2 GetCornerPosition(int cornerIndex)
    {
        // Calcul les positions des quatre coins de la node en utilisant sa taille
        switch (cornerIndex)
        {
            case 0: // Coin supérieur gauche
                return new Vector2(m_position.x - m_size / 2f, m_position.y + m_size / 2f);
            case 1: // Coin supérieur droit
                return new Vector2(m_position.x + m_size / 2f, m_position.y + m_size / 2f);
            case 2: // Coin inférieur gauche
                return new Vector2(m_position.x - m_size / 2f, m_position.y - m_size / 2f);
            case 3: // Coin inférieur droit
                return new Vector2(m_position.x + m_size / 2f, m_position.y - m_size / 2f);
            default:
                Debug.Log("Invalid index");
                return Vector2.zero;
        }
    }

    //Retourne 1 si les deux nodes sont sur la meme ligne ou colomne , 0 sinon (en diagonale)
    public bool IsOnTheSameLineOrColomn(Node otherNode)
    {
        return (m_position.x == otherNode.m_position.x || m_position.y == otherNode.m_position.y);
    }

    /// <summary>
    /// Passable by walking or flying and holding no object; traps and collectables do not count.
    /// </summary>
    public bool IsVoid()
    {
        if(m_flyable || m_walkable)
        {
            if(m_object == null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A fly-only node, or one whose trap is an open Trappe.
    /// </summary>
    public bool IsHole()
    {
        if(m_flyable && !m_walkable)
        {
            return true;
        }
        if(m_piege != null)
        {
            Trappe trappe = m_piege as Trappe;
            if (trappe != null)
            {
                return trappe.state == ETrapeState.Open;
            }
        }
        return false;
    }

    public bool IsPiege()
    {
        if(m_flyable || m_walkable)
        {
            if(m_piege != null)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsCollectable()
    {
        if (m_flyable || m_walkable)
        {
            if(m_collectable != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A node that is neither walkable nor flyable always blocks, even when empty of objects.
    /// </summary>
    public bool IsLaserPercing()
    {
        if (IsVoid())
        {
            return true;
        }

        if (m_flyable || m_walkable)
        {
            if (m_object != null && m_object.CanBeTraversed())
            {
                return true;
            }
        }
        return false;
    }

    internal Piege GetPiege()
    {
        return m_piege;
    }

    /// <summary>
    /// Also points the trap at this node, which Piege.Trigger relies on; piege must not be null.
    /// </summary>
    internal void SetPiege(Piege piege)
    {
        m_piege = piege;
        piege.SetNode(this);
    }
    #endregion
}

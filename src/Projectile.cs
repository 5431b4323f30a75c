using System.Collections.Generic;
using UnityEngine;

/* Le projectile cherche à frapper le joueur.
 * Il avance de case en case jusqu'à arriver sur une case occupée
 */

public class Projectile : AttackAnimationObject
{
    public float speed = 30.0f;

    public EDirection direction;
    public Node startingPoint;
    public Node endingPoint;

    public virtual void Update()
    {
        CheckDestroy();

        // Move toward
        float distanceToMove = speed * Time.deltaTime;

        // endingPoint must be set by FindEnd before the first Update, otherwise this throws.
        transform.position = Vector2.MoveTowards(transform.position, endingPoint.m_position, distanceToMove);

        // Exact equality works because MoveTowards lands exactly on the target once within one
        // step.
        if (transform.position.x == endingPoint.m_position.x && transform.position.y == endingPoint.m_position.y)
        {
            Destroy(gameObject);
        }
    }

    public void CalculSpeed()
    {
    }

    /// <summary>
    /// Advances from the tile after startingPoint while tiles are empty or hold an invisible
    /// object; the first other tile is the end, or the last tile at the grid edge.
    /// </summary>
    public virtual List<Node> FindEnd()
    {
        Node nextNode = GameManager.Instance.m_customGrid.GetDirectionNode(startingPoint, direction);
        if (nextNode != null)
        {
            while (StopCondition(nextNode))
            {
                Node node = GameManager.Instance.m_customGrid.GetDirectionNode(nextNode, direction);
                if (node == null)
                {
                    Debug.Log("=================> PBM");
                    break;
                }
                nextNode = node;
            }
        }

        endingPoint = nextNode;
        List<Node> nodes = new List<Node>();
        nodes.Add(endingPoint);
        return nodes;
    }

    protected virtual bool StopCondition(Node node)
    {
        if (node.IsVoid())
        {
            return true;
        }
        else
        {
            if(node.GetObject() != null)
            {
                if(node.GetObject().m_isInvisible)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public virtual void SetDirection(EDirection direction)
    {
        this.direction = direction;
        transform.rotation = GameManager.DirectionToRotation(direction);
    }
}

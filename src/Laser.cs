/*
 * A projectile that travels a path of grid nodes and turns at Mirror objects. FindEnd walks from
 * the start node, records each mirror it bounces off together with the outgoing direction, adds
 * the final stop node, and returns the traversable occupied nodes it passed. Update then moves the
 * sprite along the recorded nodes one by one, changes direction at each mirror, and destroys
 * itself after the last node.
 */
using System.Collections.Generic;
using UnityEngine;


public class Laser : Projectile
{
    public bool piercing = true;

    /// <summary>
    /// steps[k] is the k-th node to reach; stepsDirections[k] is the direction taken when leaving
    /// steps[k].
    /// </summary>
    private List<Node> steps = new List<Node>();
    private List<EDirection> stepsDirections = new List<EDirection>();
    private int currentStep;


    public override void Update()
    {
        CheckDestroy();
        float trueSpeed = speed * Time.deltaTime;
        transform.position =
            Vector2.MoveTowards(transform.position, endingPoint.m_position,
                                trueSpeed);

        // MoveTowards returns the target exactly once it is within reach, so the exact comparison
        // is met on arrival.
        if (transform.position.x == endingPoint.m_position.x
            && transform.position.y == endingPoint.m_position.y)
        {
            currentStep++;
            if (currentStep == steps.Count)
            {
                Destroy(this.gameObject);
                return;
            }
            endingPoint = steps[currentStep];
            // The direction for the segment after the node just reached is stored at
            // stepsDirections[currentStep - 1].
            SetDirection(stepsDirections[currentStep - 1]);
        }
    }

    public override List<Node> FindEnd()
    {
        Node node = GameManager.Instance.m_customGrid.GetDirectionNode(startingPoint, direction);
        List<Node> targets = new List<Node>();
        EDirection firstDirection = direction;
        if (node != null)
        {
            while (StopCondition(node))
            {
                // Only occupied nodes whose object can be traversed become targets. This check
                // runs after StopCondition, so a mirror node that StopCondition accepts is tested
                // too.
                if (node.GetObject() != null && node.GetObject().CanBeTraversed())
                {
                    targets.Add(node);
                }
                Node nextNode = GameManager.Instance.m_customGrid.GetDirectionNode(node, direction);
                // At the grid's edge the last node on the grid ends the path.
                if (nextNode == null)
                {
                    break;
                }
                node = nextNode;
            }
        }
        // The stop node is recorded last. The bounces turned the laser, so it is pointed back
        // along its first segment.
        steps.Add(node);
        endingPoint = steps[0];
        SetDirection(firstDirection);
        return targets;
    }

    private bool Rebondir(Node node, EDirection newDirection)
    {
        // A mirror that does not match the travel direction returns None, and the path ends at
        // that mirror.
        if(newDirection == EDirection.None)
        {
            return false;
        }
        steps.Add(node);
        stepsDirections.Add(newDirection);
        SetDirection(newDirection);
        // The path goes on while fewer than 6 bounce nodes are recorded; the sixth ends it.
        return steps.Count < 6;
    }

    private EDirection GetNewDirection(Node node)
    {
        Mirror mirror = (Mirror)node.GetObject();
        if (mirror.orientation == EOrientation.HautBas)
        {
            // HautBas reverses vertical travel and DroiteGauche reverses horizontal travel. Corner
            // mirrors turn the path by 90 degrees: for example, CoinHautDroit sends Right to Up
            // and CoinHautGauche sends Right to Down.
            if (direction == EDirection.Up) { return EDirection.Down; }
            if (direction == EDirection.Down) { return EDirection.Up; }
        }
        if (mirror.orientation == EOrientation.DroiteGauche)
        {
            if (direction == EDirection.Right) { return EDirection.Left; }
            if (direction == EDirection.Left) { return EDirection.Right; }
        }
        if (mirror.orientation == EOrientation.CoinHautDroit)
        {
            if (direction == EDirection.Right) { return EDirection.Up; }
            if (direction == EDirection.Left) { return EDirection.Down; }
            if (direction == EDirection.Up) { return EDirection.Right; }
            if (direction == EDirection.Down) { return EDirection.Left; }
        }
        if (mirror.orientation == EOrientation.CoinHautGauche)
        {
            if (direction == EDirection.Right) { return EDirection.Down; }
            if (direction == EDirection.Left) { return EDirection.Up; }
            if (direction == EDirection.Up) { return EDirection.Left; }
            if(direction == EDirection.Down) { return EDirection.Right; }
        }

        return EDirection.None;
    }

    protected override bool StopCondition(Node node)
    {
        // This is an exact type match, so subclasses of Mirror are not treated as mirrors.
        if (node.GetObject() != null && node.GetObject().GetType() == typeof(Mirror)) // if next tile is mirror
        {
            EDirection newDirection = GetNewDirection(node);
            return Rebondir(node, newDirection);
        }
        // A piercing laser continues while the node reports IsLaserPercing; otherwise the
        // Projectile rule applies.
        if (piercing)
        {
            return node.IsLaserPercing();
        }
        return base.StopCondition(node);
    }

}

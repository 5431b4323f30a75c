/*
 * Finds grid paths with A* and turns them into a single step direction for enemies. FindPath keeps
 * an open list, scanned in full for the lowest m_fCost with ties broken by m_hCost, and a closed
 * set. It writes m_gCost, m_hCost and m_parent onto the shared Node objects, and RetracePath
 * follows those parents back. GetBestDirection aims either at the target itself or, for distance
 * attackers, at the cell in line with the target that has the shortest path. GetNearestTarget
 * first picks a target by Manhattan distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PathFinding
{
    //https://en.wikipedia.org/wiki/A*_search_algorithm

    /// <summary>
    /// Find the path from start to end, without taking care of objects
    /// </summary>
    public static List<Node> FindPath(Node startNode, Node endNode, bool canFly)
    {
        List<Node> openNodes = new List<Node>();
        HashSet<Node> closedNodes = new HashSet<Node>();
        openNodes.Add(startNode);

        while (openNodes.Count > 0)
        {
            Node currentNode = openNodes[0];

            // Find best node
            for (int i = 1; i < openNodes.Count; i++)
            {
                if (openNodes[i].m_fCost < currentNode.m_fCost || (openNodes[i].m_fCost == currentNode.m_fCost && openNodes[i].m_hCost < currentNode.m_hCost))
                {
                    currentNode = openNodes[i];
                }
            }

            // Remove is a linear search over the list; the closed set uses a HashSet for quick
            // lookups.
            openNodes.Remove(currentNode);
            closedNodes.Add(currentNode);

            // Check if we arrived at our target
            if (currentNode == endNode)
            {
                return RetracePath(startNode, endNode);
            }

            // Find best neighbour node
            foreach (Node neighbour in GameManager.Instance.m_customGrid.GetNeighbours(currentNode))
            {
                // A hole is crossed only by a flyer, and only if that hole is flyable.
                if (neighbour.IsHole() && (!canFly || !neighbour.m_flyable))
                {
                    continue;
                }

                // Occupied nodes block the search unless the occupant is the player, which lets
                // the player's node be a goal.
                if (!neighbour.IsVoid())
                {
                    if (neighbour.GetObject() != GameManager.Instance.m_player)
                    {
                        continue;
                    }
                }

                if (closedNodes.Contains(neighbour))
                {
                    continue;
                }

                // Find better neighbour node
                float newCostNeighbour = currentNode.m_gCost + Vector2.Distance(currentNode.m_position, neighbour.m_position);
                // A neighbour is updated when this route is cheaper or when it is not yet open;
                // the values stay on the node after the search.
                if(newCostNeighbour < neighbour.m_gCost || !openNodes.Contains(neighbour))
                {
                    neighbour.m_gCost = newCostNeighbour;
                    neighbour.m_hCost = Vector2.Distance(neighbour.m_position, endNode.m_position);
                    neighbour.m_parent = currentNode;

                    // Check if this neighbour node is already free
                    if(!openNodes.Contains(neighbour))
                    {
                        openNodes.Add(neighbour);
                    }
                }
            }
        }

        // An empty list means the goal was not reached; callers read Count == 0 as no path.
        return new List<Node>();
    }

    /// <summary>
    /// The result leaves out startNode and ends with endNode, so path[0] is the first step; for
    /// example parents C → B → A with start A give [B, C].
    /// </summary>
    static List<Node> RetracePath(Node startNode, Node endNode)
    {
        List<Node> path = new List<Node>();
        Node currentNode = endNode;

        while(currentNode != startNode)
        {
            path.Add(currentNode);
            currentNode = currentNode.m_parent;
        }
        path.Reverse();

        return path;
    }

    public static EDirection GetBestDirection(Node startNode, Node endNode, bool canFly, bool distanceAtk, bool isMinotaure = false)
    {
        List<Node> path;
        if (distanceAtk)
        {
            // Choose the best shot entry
            List<Node> possibleEntries = new List<Node>();
            // Non-Minotaure shooters collect cells out from the target while they are IsVoid,
            // stopping at the first occupied cell or the grid edge. The Minotaure collects every
            // cell in each line up to the edge.
            if (!isMinotaure)
            {
                // LEFT
                Node leftNode = GameManager.Instance.m_customGrid.GetLeftNode(endNode);
                while(leftNode != null && leftNode.IsVoid())
                {
                    possibleEntries.Add(leftNode);
                    leftNode = GameManager.Instance.m_customGrid.GetLeftNode(leftNode);
                }

                // RIGHT
                Node rightNode = GameManager.Instance.m_customGrid.GetRightNode(endNode);
                while (rightNode != null && rightNode.IsVoid())
                {
                    possibleEntries.Add(rightNode);
                    rightNode = GameManager.Instance.m_customGrid.GetRightNode(rightNode);
                }

                // UP
                Node upNode = GameManager.Instance.m_customGrid.GetUpNode(endNode);
                while (upNode != null && upNode.IsVoid())
                {
                    possibleEntries.Add(upNode);
                    upNode = GameManager.Instance.m_customGrid.GetUpNode(upNode);
                }

                // DOWN
                Node downNode = GameManager.Instance.m_customGrid.GetDownNode(endNode);
                while (downNode != null && downNode.IsVoid())
                {
                    possibleEntries.Add(downNode);
                    downNode = GameManager.Instance.m_customGrid.GetDownNode(downNode);
                }
            }
            else
            {
                // LEFT
                Node leftNode = GameManager.Instance.m_customGrid.GetLeftNode(endNode);
                while (leftNode != null)
                {
                    possibleEntries.Add(leftNode);
                    leftNode = GameManager.Instance.m_customGrid.GetLeftNode(leftNode);
                }

                // RIGHT
                Node rightNode = GameManager.Instance.m_customGrid.GetRightNode(endNode);
                while (rightNode != null)
                {
                    possibleEntries.Add(rightNode);
                    rightNode = GameManager.Instance.m_customGrid.GetRightNode(rightNode);
                }

                // UP
                Node upNode = GameManager.Instance.m_customGrid.GetUpNode(endNode);
                while (upNode != null)
                {
                    possibleEntries.Add(upNode);
                    upNode = GameManager.Instance.m_customGrid.GetUpNode(upNode);
                }

                // DOWN
                Node downNode = GameManager.Instance.m_customGrid.GetDownNode(endNode);
                while (downNode != null)
                {
                    possibleEntries.Add(downNode);
                    downNode = GameManager.Instance.m_customGrid.GetDownNode(downNode);
                }
            }

            // Find the best entry
            int bestCost = 9999;
            if (possibleEntries.Count == 0)
            {
                return EDirection.None;
            }
            // If every path is empty, bestEntry stays the first entry, its path comes back empty,
            // and the method returns None.
            Node bestEntry = possibleEntries[0];
            foreach (Node entry in possibleEntries)
            {
                path = FindPath(startNode, entry, canFly);
                if (path.Count < bestCost && path.Count != 0)
                {
                    bestEntry = entry;
                    bestCost = path.Count;
                }
            }

            // Searched again because each FindPath call overwrites node parents and costs, and
            // only the path count was kept in the loop.
            path = FindPath(startNode, bestEntry, canFly);
        }
        else
        {
            path = FindPath(startNode, endNode, canFly);
        }

        if (path.Count == 0)
        {
            return EDirection.None;
        }

        // Anything that is not the left, right or up neighbour falls through to Down.
        Node nextNode = path[0];
        if (GameManager.Instance.m_customGrid.GetLeftNode(startNode) == nextNode)
        {
            return EDirection.Left;
        }
        else if (GameManager.Instance.m_customGrid.GetRightNode(startNode) == nextNode)
        {
            return EDirection.Right;
        }
        else if (GameManager.Instance.m_customGrid.GetUpNode(startNode) == nextNode)
        {
            return EDirection.Up;
        }

        return EDirection.Down;
    }

    /// <summary>
    /// Find the path to the nearest target, without taking care of objects
    /// </summary>
    public static EDirection GetNearestTarget(Node startNode, List<Node> targets, bool canFly, bool distanceAtk, bool isMinotaure = false)
    {
        Node endNode = GetNearestTargetPosition(startNode, targets, canFly, distanceAtk);
        return GetBestDirection(startNode, endNode, canFly, distanceAtk, isMinotaure);
    }

    /// <summary>
    /// Find the nearest target, without taking care of objects
    /// </summary>
    public static Node GetNearestTargetPosition(Node startNode, List<Node> targets, bool canFly, bool distanceAtk)
    {
        // targets must hold at least one node; if every target is startNode, targets[0] is
        // returned.
        Node bestTarget = targets[0];
        int bestDistance = 9999;

        foreach (Node target in targets)
        {
            // Manhattan distance on positions, cut to an int; for example offsets 1.6 and 3.2 give
            // 4.8, which becomes 4, and on ties the earlier target is kept.
            int estimatedDistance = (int)(Mathf.Abs(target.m_position.x - startNode.m_position.x) + Mathf.Abs(target.m_position.y - startNode.m_position.y));
            if (estimatedDistance < bestDistance && target != startNode)
            {
                bestDistance = estimatedDistance;
                bestTarget = target;
            }
        }

        return bestTarget;
    }
}

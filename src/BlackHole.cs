/*
 * A flying area enemy whose ActPrepareAttack never prepares anything. ActMove takes over: if a
 * direction is prepared, it moves that way. If none is prepared, it picks a direction by path
 * finding, stores it with PrepareAttack and marks the turn as used, so the next turn moves there.
 * While stunned it does nothing. While confused it aims at the nearest of GetTargets instead of at
 * the player's node.
 */
using System.Collections.Generic;

public class BlackHole : AOEEnnemy
{

    private void Start()
    {
        base.Start();
        m_canFly = true;
    }


    public override bool ActPrepareAttack()
    {
        return false;
    }
    public override bool ActMove()
    {
        if (m_stunned > 0)
        {
            return true;
        }

        if (m_confused > 0)
        {
            if (m_attackPrepared != EDirection.None)
            {
                ConfusedAttack();
            }
            else if (m_stunned == 0)
            {
                ConfusedNoAttack();
            }

            return true;
        }
        if (m_attackPrepared != EDirection.None)
        {
            // The prepared direction is used as a move, not as an attack.
            Move(m_attackPrepared);
        }
        else
        {
            NoAttackPrepared();
        }
        return true;
    }

    private void ConfusedAttack()
    {
        Move(m_attackPrepared);
    }
    private void ConfusedNoAttack()
    {
        List<Node> targets = GetTargets();
        EDirection bestDir = PathFinding.GetNearestTarget(m_currentNode, targets, m_canFly, m_distanceAtk);
        PrepareAttack(bestDir);
        m_alreadyActed = true;
    }
    private void NoAttackPrepared()
    {
        EDirection bestDir = PathFinding.GetBestDirection(m_currentNode, GameManager.Instance.m_player.m_currentNode, m_canFly, m_distanceAtk);
        PrepareAttack(bestDir);
        m_alreadyActed = true;
    }
}

/*
 * An adjacent-only attacker: it hits just the node next to it in the prepared direction and plays
 * its EffetAttack prefab there.
 */
using System.Collections.Generic;

public class EnemyMelee : Enemy
{
    public EffetAttack effet;
    void Start()
    {
        base.Start();
        // Set after base.Start, so CanAttack never scans past the adjacent node.
        m_distanceAtk = false;
    }

    protected override void Attack(EDirection attackDirection)
    {
        base.Attack(attackDirection);
        Node target = GameManager.Instance.m_customGrid.GetDirectionNode(m_currentNode, attackDirection);

        InstanciateAttackAnimation(attackDirection, target.m_position);
        List<Node> cibles = new List<Node>
        {
            GameManager.Instance.m_customGrid.GetDirectionNode(m_currentNode, attackDirection)
        };
        SendAttackMessage(cibles);
    }

    protected override AttackAnimationObject GetAnimObject()
    {
        return effet;
    }
}

/*
 * A ranged ground attacker that fires a Projectile from its own position and hits whatever nodes
 * the projectile's FindEnd returns.
 */
using System.Collections.Generic;

public class EnnemiDistance : Enemy
{
    protected List<Node> targets;
    public Projectile projectile;
    public override void Start()
    {
        // Runs before the settings below; subclasses such as Cerbere and Medusa run this first and
        // then replace m_attackType.
        base.Start();
        m_distanceAtk = true;
        m_canFly = false;
        m_attackType = EAttackType.Distance;
    }


    protected override void Attack(EDirection attackDirection)
    {
        base.Attack(attackDirection);
        Projectile anim = (Projectile) InstanciateAttackAnimation(attackDirection, transform.position);
        anim.direction = attackDirection;
        anim.startingPoint = m_currentNode;
        targets = anim.FindEnd();
        SendAttackMessage(targets);
    }

    protected override AttackAnimationObject GetAnimObject()
    {
        return projectile;
    }
}

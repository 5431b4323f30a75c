/*
 * An explosive area enemy: its attack also marks it dead, and any hit other than a fall makes it
 * explode at once.
 */
using UnityEngine;

public class BombeAPied : AOEEnnemy
{

    public override void Start()
    {
        base.Start();
        m_attackType = EAttackType.Explosive;
    }

    protected override void Attack(EDirection attackDirection)
    {
        base.Attack(attackDirection);
        m_etat = EEtatEnnemi.Dead;
    }
    public override void ResolveAttack(EAttackType eAttackType)
    {
        // The state is read before the base resolution, so a bomb killed by this hit still
        // explodes, while one that was already dead does not.
        EEtatEnnemi oldEtat = m_etat;
        base.ResolveAttack(eAttackType);
        if (eAttackType != EAttackType.Chute && oldEtat != EEtatEnnemi.Dead)
        {
            Attack(EDirection.None);
        }
    }
}

using UnityEngine;

/* La statue est inanimée.
 * Elle attaque au corps à corps.
 * Elle n'est blessée que par une explosion ou une chute.
 */

public class Statue : EnemyMelee
{
    void Start()
    {
        base.Start();
        // Set after base.Start so it overrides the base value.
        m_isInanimate = true;
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        // Every other attack type is ignored and does no damage.
        if (eAttackType == EAttackType.Explosive || eAttackType == EAttackType.Chute)
        {
            base.ResolveAttack(eAttackType);
        }
    }
}

using UnityEngine;

/* L'épée est inanimée et vole
 * Elle n'est tuable qu'avec une explosion
 */

public class Sword : AOEEnnemy
{
    void Start()
    {
        base.Start();
        m_isInanimate = true;
        m_canFly = true;
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        // Only explosions go through; every other attack type is ignored.
        if (eAttackType == EAttackType.Explosive)
        {
            base.ResolveAttack(eAttackType);
        }
    }
}

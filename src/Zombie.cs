using UnityEngine;

/* Le zombie avance vers le joueur
 * Il attaque au corps à corps, il ne vole pas
 */

public class Zombie : EnemyMelee
{
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        // Set after base.Start so it overrides the base value.
        m_canFly = false;
    }
}

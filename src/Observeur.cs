using UnityEngine;

/* Il vole.
 * Il lance un rayon dans une direction
 */

public class Observeur : EnnemiDistance
{
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        // Set after base.Start so these values override whatever the base sets.
        m_distanceAtk = true;
        m_canFly = true;
    }
}

using UnityEngine;

/* Il attaque dans les quatre directions à la fois
 */

public class SuperObserveur : Observeur
{
    protected override void Attack(EDirection attackDirection)
    {
        // One base attack per cardinal direction; the passed direction is ignored.
        foreach (EDirection direction in GameManager.pointsCardinaux)
        {
            base.Attack(direction);
        }
    }
}

/*
 * Attacks in every direction listed in GameManager.pointsCardinaux and ignores the direction it
 * was given.
 */
using UnityEngine;

public class AOEEnnemy : EnemyMelee
{
    protected override void Attack(EDirection attackDirection)
    {
        foreach (EDirection direction in GameManager.pointsCardinaux)
        {
            base.Attack(direction);
        }
    }
}

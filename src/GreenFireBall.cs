/*
 * A Projectile subtype with no behaviour of its own.
 */
using UnityEngine;


public class GreenFireBall : Projectile
{


}

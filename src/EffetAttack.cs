/*
 * An attack effect that destroys its own GameObject after tempsVie seconds, using a coroutine
 * started once the base Start has run.
 */
using System.Collections;
using UnityEngine;

public class EffetAttack : AttackAnimationObject
{
    public override void Start()
    {
        base.Start();
        IEnumerator a = LeafDestruction();
        coroutine = StartCoroutine(a);
    }

    private IEnumerator LeafDestruction()
    {
        yield return new WaitForSeconds(tempsVie);
        Destroy(gameObject);
    }

}

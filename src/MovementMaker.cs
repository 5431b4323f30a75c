/*
 * Coroutine helper that eases a transform's world position toward a target over a given duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovementMaker
{
    //utiliser dans le lerp des cellules de la minimap
    public static IEnumerator MoveAnimated(Transform transform, Vector3 targetPosition, float duration)
    {
        Vector3 startPosition = transform.position;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            // SmoothStep eases in and out; at half the duration the object sits exactly midway.
            transform.position = Vector3.Lerp(startPosition, targetPosition, Mathf.SmoothStep(0f, 1f, elapsedTime / duration));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Snaps to the target because the last frame usually stops short; a zero duration jumps
        // straight there.
        transform.position = targetPosition;
    }
}

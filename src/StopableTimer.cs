using UnityEngine;

/// <summary>
/// This is a stopable timer class.
/// </summary>
public class StopableTimer
{
    /// <summary>
    /// Busy-waits on real time, blocking the main thread and freezing the frame for the whole
    /// duration.
    /// </summary>
    public static void Wait(float duration)
    {
        float timer = Time.realtimeSinceStartup;
        do
        { }
        while (Time.realtimeSinceStartup - timer < duration) ;
    }
}

using System.Collections;
using UnityEngine;


public static class TrailRendererExtensions
{
    // There is no function to clear the trail, so we temporarily change
    // the time of the trail, wait one frame and then change the time back.
    public static void Reset(this TrailRenderer trail, MonoBehaviour instance)
    {
        instance.StartCoroutine(ResetTrail(trail));
    }

    /// <summary>
    /// Setting time to zero drops the existing trail points; the original time is restored after
    /// the frame ends so the trail grows again.
    /// </summary>
    private static IEnumerator ResetTrail(TrailRenderer trail)
    {
        float trailTime = trail.time;
        trail.time = 0;

        yield return new WaitForEndOfFrame();

        trail.time = trailTime;
    }
}

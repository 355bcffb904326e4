/*
 * Relays an animation-end event: it logs the given id, then invokes the OnAnimationFinished
 * delegate if one is assigned.
 */
using UnityEngine;


public class AnimationEvent : MonoBehaviour
{
    public void OnEndAnimation(string animationId)
    {
        // Called when a animation finished
        Debug.Log("End Animation" + animationId);
        if (OnAnimationFinished != null)
        {
            OnAnimationFinished();
        }
    }

    public delegate void AnimationFinishedDelegate();

    public AnimationEvent.AnimationFinishedDelegate OnAnimationFinished;
}

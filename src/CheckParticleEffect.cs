/*
 * Removes a pooled particle effect after its system's duration. On every enable the timer restarts
 * from zero and adds the frame time each frame, and the object goes to GameObjectPool.Destroy once
 * system.duration has elapsed.
 */
using UnityEngine;
using System.Collections;

public class CheckParticleEffect : MonoBehaviour 
{
    public ParticleSystem system;
    
    protected virtual void OnEnable()
    {
        StopCoroutine(new System.Func<IEnumerator>(CheckAnimationEnd).Method.Name);
        StartCoroutine(new System.Func<IEnumerator>(CheckAnimationEnd).Method.Name);
    }
    
    private IEnumerator CheckAnimationEnd()
    {
        float accumTime = 0;
        
        while (accumTime < system.duration)
        {
            accumTime += Time.deltaTime;
            
            yield return null;
        }
        
        GameObjectPool.Destroy(gameObject);
    }
}

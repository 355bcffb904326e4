/*
 * Removes a pooled effect once its animator reaches a given state. On each enable the watcher
 * restarts, polls the base layer every frame until the current state is named animationStateName,
 * and then passes the object to GameObjectPool.Destroy.
 */
using UnityEngine;
using System.Collections;

public class CheckAnimationEffect : TransformBehaviour 
{
    public Animator animator;
    public string animationStateName;
    
    protected virtual void OnEnable()
    {
        StopCoroutine(new System.Func<IEnumerator>(CheckAnimationEnd).Method.Name);
        StartCoroutine(new System.Func<IEnumerator>(CheckAnimationEnd).Method.Name);
    }
    
    protected virtual IEnumerator CheckAnimationEnd()
    {
        while (animator.GetCurrentAnimatorStateInfo(0).IsName(animationStateName) == false)
        {
            yield return null;
        }
        
        GameObjectPool.Destroy(gameObject);
    }
}

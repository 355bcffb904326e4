/*
 * Returns the object to GameObjectPool time seconds after each enable; re-enabling restarts the
 * countdown.
 */
using UnityEngine;
using System.Collections;

public class SelfDestroyTimer : MonoBehaviour 
{
	public float time = 2.5f; 

	void OnEnable()
	{
		System.Func<IEnumerator> func = this.SelfDestroy;
		StopCoroutine( func.Method.Name );
		StartCoroutine( func.Method.Name );
	}

	IEnumerator SelfDestroy()
	{
		yield return new WaitForSeconds(time);
		GameObjectPool.Destroy( this.gameObject );
    }
}

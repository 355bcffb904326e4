/*
 * Recycles GameObjects through queues keyed by name. Instantiate reuses a queued object for the
 * prefab's name or clones the prefab. Destroy deactivates and queues an object instead of
 * destroying it, once a queue exists for its name. Clear destroys every queued object and drops
 * all queues, and a second dictionary caches components per instance for the generic Instantiate.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool
{
	private static Dictionary<string, Queue<GameObject>> _pools;
	private static Dictionary<string, Queue<GameObject>> _Pools
	{
		get
		{
			if (null == _pools)
			{
				_pools = new Dictionary<string, Queue<GameObject>>();
			}
			return _pools;
		}
	}

	private static Dictionary<GameObject, Dictionary<System.Type, Component>> _componentDict;
	private static Dictionary<GameObject, Dictionary<System.Type, Component>> ComponentDict
	{
		get
		{
			if (null == _componentDict)
			{
				_componentDict = new Dictionary<GameObject, Dictionary<System.Type, Component>>();
			}
			return _componentDict;
		}
	}

	public static Queue<GameObject> Get(string key)
	{
		if (_Pools.ContainsKey(key))
		{
			return _Pools[key];
		}
		else
		{
			return null;
		}
	}

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{		
		Queue<GameObject> myPool = null;
		
		// Pools are keyed by prefab name; the clone is renamed to that name below so that Destroy,
		// which looks up by the object's name, finds the same queue.
		if (_Pools.ContainsKey(prefab.name))
		{
			myPool = _Pools[prefab.name];
		}
		else
		{
			myPool = new Queue<GameObject>();
			_Pools[prefab.name] = myPool;
		}
		
		GameObject pooled = null;
		
		// Dequeues until it gets an object Unity does not treat as null, so entries destroyed
		// elsewhere while queued are dropped.
		while (null == pooled && myPool.Count > 0)
		{
			pooled = myPool.Dequeue();
		}

		if (null != pooled)
		{
			pooled.SetActive(true);
		}
		else
		{
			pooled = GameObject.Instantiate(prefab) as GameObject;
			pooled.name = prefab.name;
		}
		
		pooled.transform.position = position;
		pooled.transform.rotation = rotation;
		
		return pooled;
	}

	public static GameObject Instantiate(GameObject prefab)
	{
		return (Instantiate(prefab, Vector3.zero, Quaternion.identity));
	}

	public static T Instantiate<T>(GameObject prefab) where T : Component
	{
		GameObject pooled = Instantiate(prefab);
		
		if (!ComponentDict.ContainsKey(pooled))
		{
			Dictionary<System.Type, Component> componentDict = new Dictionary<System.Type, Component>();
			_componentDict.Add(pooled, componentDict);
		}

		Dictionary<System.Type, Component> curComponentDict = _componentDict[pooled];

		if (!curComponentDict.ContainsKey(typeof(T)))
		{
			// The lookup result is cached per instance and type even when GetComponent finds
			// nothing, so later calls for that type report the same error.
			curComponentDict.Add(typeof(T), pooled.GetComponent<T>());
		}

		T result = curComponentDict[typeof(T)] as T;

		if (result == null)
		{
			Debug.LogError("is not contain Componet : " + typeof(T));
			return null;
		}
		
		return result;
	}
	
	public static void Destroy(GameObject pooled)
	{
		if (_Pools.ContainsKey(pooled.name))
		{
			Queue<GameObject> myPool = _Pools[pooled.name];

			// An object already queued is ignored, so a second Destroy cannot queue it twice.
			if (myPool.Contains(pooled))
			{
				return;
			}

			pooled.SetActive(false);
			myPool.Enqueue(pooled);
		}
		else
		{
			// Objects whose name has no queue, such as ones never made through this pool, are
			// truly destroyed.
			GameObject.Destroy(pooled);
		}
	}
	
	public static void Clear()
	{
		foreach(Queue<GameObject> myPool in _Pools.Values)
		{
			while (myPool.Count > 0)
			{
				GameObject pooled = myPool.Dequeue();
				
				if (null != pooled)
				{
					GameObject.Destroy(pooled);
				}
			}
		}
		
		_Pools.Clear();
	}
}

/*
 * Marks the scene's parent object. Find searches the scene for one and logs a warning when none
 * exists.
 */
using UnityEngine;

public class ParentObject : MonoBehaviour {

	public static ParentObject Find {
		get {
			ParentObject _pObject = FindObjectOfType(typeof (ParentObject)) as ParentObject;
			if(_pObject == null) {
				CGLog.Warning("CANNOT FIND ParentObject");
			}
			return _pObject;
		}
	}
}

/*
 * Component with empty Start and Update methods, so it does nothing at run time.
 */
using UnityEngine;

public class CommonUIPopupManager : MonoBehaviour {
	
	void Start () {
	 	
	}

	void Update () {
	
	} 
}

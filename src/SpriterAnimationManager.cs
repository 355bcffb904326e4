using UnityEngine;

/// <summary>
/// Empty MonoBehaviour with no behaviour yet.
/// </summary>
public class SpriterAnimationManager : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

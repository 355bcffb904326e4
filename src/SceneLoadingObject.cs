using UnityEngine;

public class SceneLoadingObject : MonoBehaviour {

    public UISprite sp;

	// Use this for initialization
	void Start () {
        // One turn toward 359 degrees takes 4 seconds and loops, so the icon spins at a steady
        // rate.
        var tw = TweenRotation.Begin(sp.gameObject, 4f,  Quaternion.Euler(new Vector3(0f, 0f, 359f)));
        tw.method = UITweener.Method.Linear;
        tw.steeperCurves = true;
        tw.style = UITweener.Style.Loop;
           
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Jitters a UI object by giving it a random z rotation every 0.085 s through a self-rescheduling
 * Invoke loop, and restores the starting rotation when stopped.
 */
using UnityEngine;

public class RoughImageShaker : MonoBehaviour {

	private Vector3 originScale;
	private Vector3 originPosition;
	private Quaternion originRotation;
	private float shakingTime;
	public bool autoShake;
	
	// Use this for initialization
	void Awake () {
		// Captured in Awake, before any shake can run, so stopShake can restore the original
		// rotation.
		originScale = this.gameObject.transform.localScale;
		originPosition = this.gameObject.transform.localPosition;
		originRotation = this.gameObject.transform.localRotation;
		shakingTime = 0.085f;
	}
	
	void Start()
	{
		if(autoShake)
			startShake();
	}
	
	private void setShaking()
	{
		float tRotation = Random.Range(-8.0f, 8.0f);
		Quaternion tRotate = Quaternion.Euler(new Vector3(0, 0, tRotation));
		float tScale = Random.Range(0.94f, 1.05f);
		Vector3 tScaleVector = originScale * tScale;
		float tMovingX = Random.Range(-3.0f, 3.0f);
		float tMovingY = Random.Range(-3.0f, 3.0f);
		Vector3 tMoving = originPosition + new Vector3(tMovingX, tMovingY, 0);
		this.gameObject.transform.localRotation = tRotate;
		
		// Each call queues the next one, so the loop runs until stopShake cancels it; calling
		// startShake again while running starts a second loop alongside the first.
		Invoke ("setShaking", shakingTime);
	}

	public void startShake()
	{
		setShaking();
	}
	
	public void stopShake()
	{
		CancelInvoke ("setShaking");
		this.gameObject.transform.localRotation = originRotation;
	}
}

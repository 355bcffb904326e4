/*
 * Shakes the camera and the background together when a rocket throw effect finishes moving. Shake
 * restarts a 0.3 s timer. If no shake is running, it starts a timing coroutine, and that coroutine
 * starts the animation coroutine. Every 0.1 s the animation moves both objects by the same random
 * offset within plus or minus shakeValue. It stops once the timer clears playingShake.
 */
using UnityEngine;
using System.Collections;

public class GameCamera : TransformBehaviour
{
	public GameObject background;

	public float shakeValue = 10.0f;

	// 셰이킹 애니메이션 총재생시간 
	private float totalShakeTime = 0.3f;

	// 누적된 셰이킹 애니메이션 시간
	private float accumShakeTime = 0.0f;

	private bool playingShake = false;

	public GameCamera() {
	}

	void Awake()
	{
		base.Awake();
		background = GameObject.Find("BackgroundImageParent/Texture");
		
		var notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		notificationCenter.AddObserver(On_UIBlockThorwEffect_Move_End, Message.UIBlockThrowEffect_Move_End);
	}

	public void Shake()
	{
		// Calling Shake during a shake resets the timer instead of starting a second shake, so the
		// shake lasts another full 0.3 s from now.
		this.accumShakeTime = 0f;
		if (!this.playingShake) {
			this.playingShake = true;
			System.Func<IEnumerator> method = this.ShakeCoroutine;
			// Stops every coroutine on this behaviour, including move tweens still running from an
			// earlier shake.
			base.StopAllCoroutines();
			base.StartCoroutine(method.Method.Name);
		}
	}

	private IEnumerator ShakeCoroutine()
	{
		System.Func<IEnumerator> method = this.ShakeAnimationCoroutine;
		base.StartCoroutine(method.Method.Name);
		while (this.accumShakeTime < this.totalShakeTime) {
			this.accumShakeTime += Time.deltaTime;
			yield return null;
		}
		this.playingShake = false;
		yield break;
	}

	private IEnumerator ShakeAnimationCoroutine()
	{
		float v = this.shakeValue;
		float max = v;
		float min = -v;
		float oneShakeTime = 0.1f;
		while (this.playingShake) {
			// With shakeValue 10, x and y are each picked in [-10, 10] and added to the current
			// position, so offsets build on one another from step to step.
			Vector3 targetPosition = new Vector3(Random.Range(min, max), Random.Range(min, max), 0.0f);
			var tfData = TransformData<Vector3>.Init(
				this.transform.localPosition, 
				this.transform.localPosition + targetPosition, 
				oneShakeTime, 
				TransformMethod.Bounce);
			var tfData2 = TransformData<Vector3>.Init(
				this.background.transform.localPosition, 
				this.background.transform.localPosition + targetPosition, 
				oneShakeTime, 
				this.background, 
				TransformMethod.Bounce);
			base.StartCoroutine(moveLocalFunc.Method.Name, tfData);
			base.StartCoroutine(moveLocalFunc.Method.Name, tfData2);
			yield return new WaitForSeconds(oneShakeTime);
		}
		yield break;
	}

	void On_UIBlockThorwEffect_Move_End(Notification notification)
	{
		var param = notification.userInfo;
		// The userInfo must hold a string under "aniType"; only "rocket" shakes the camera.
		string aniType = (string)param["aniType"];

		if (aniType == "rocket") {
			Shake();
		}
	}
}

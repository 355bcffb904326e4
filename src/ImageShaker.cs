/*
 * Shakes a GameObject by chaining position tweens. Shake finds and caches an instance in the
 * scene, sets its parameters and calls shakeStart, which records the resting position and
 * rotation. Each tween's finish message calls moveStart again until the count runs out; shakeEnded
 * then restores the pose and resets the counter.
 */
using UnityEngine;

public class ImageShaker : MonoBehaviour {

	/// <summary>
	/// Found in the scene on the first Shake and reused afterwards.
	/// </summary>
	private static ImageShaker shaker = null;

	private float mShakeDistance;
	private float mShakeRange;
	private int mShakeCount;

	private int currentShakeCount;

	private float mShakeAngleRange;
	private Vector3 originPosition;
	private Quaternion originAngle;

	private int prevDirectionValue;

	public bool destroyAfterEnd;

	public float shakeDistance {
		set { mShakeDistance = value; }
	}


	public float shakeRange {
		set { mShakeRange = value; }
	}

	public int shakeCount {
		set { mShakeCount = value; }
	}

	public float shakeAngleRange {
		set { mShakeAngleRange = value; }
	}

	// 사용자단에서 카메라흔들기
	public static bool Shake(int _count, float _distance, float _range, float _angleRange) {
		if(shaker == null) {
			shaker = FindObjectOfType(typeof(ImageShaker)) as ImageShaker;
		}

		if(shaker != null) {
			shaker.shakeDistance = _distance;
			shaker.shakeRange = _range;
			shaker.shakeCount = _count;
			shaker.shakeAngleRange = _angleRange;
			shaker.shakeStart();
			return true;
		}
		return false;
	}

	public void shakeStart() {
		// A shake already running ignores this start, although Shake has already overwritten its
		// parameters, so the rest of that shake uses the new values.
		if (currentShakeCount != 0) {
			return;
		}

		originPosition = gameObject.transform.localPosition;
		originAngle = gameObject.transform.localRotation;

		moveStart();
	}
	
	private void moveStart() {
		// Post-increment: with mShakeCount 3, moves run at counts 1 to 3 and the fourth call ends
		// the shake.
		if (currentShakeCount++ >= mShakeCount) {
			shakeEnded();
			
		} else {
            // The step time grows with the square root of progress: step 1 of 4 takes 0.0225 s,
            // step 4 takes 0.045 s.
            float dTime = Mathf.Sqrt((float)currentShakeCount) * 0.045f / Mathf.Sqrt((float)mShakeCount); // To be softer toward second half
			
			float disX = Random.Range(mShakeDistance - mShakeRange, mShakeDistance + mShakeRange);
			float disY = Random.Range(mShakeDistance - mShakeRange, mShakeDistance + mShakeRange);

			// bottom is 0, top is -1
			// left is 0 right is 1
			int dir = currentShakeCount % 4;
			if(dir % 2 == 0) { disX = disX * (-1.0f); }
			if(dir < 2) { disY = disY* (-1.0f); }

			prevDirectionValue = dir;
			Vector3 pos = originPosition + new Vector3(disX, disY, 0);
			TweenPosition tp = TweenPosition.Begin(gameObject, dTime, pos);
			tp.callWhenFinished = "moveStart";
			tp.eventReceiver = gameObject;

			// Random angle change


			if(mShakeAngleRange > 0.0f) {
				// The Z rotation is set at once rather than tweened, and shakeEnded restores it.
				float angleRange = Random.Range(-mShakeAngleRange, mShakeAngleRange);

				Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, angleRange));
				gameObject.transform.localRotation = rotation;
			}
		}
	}
	
	private void shakeEnded() {
		gameObject.transform.localPosition = originPosition;
		gameObject.transform.localRotation = originAngle;
		currentShakeCount = 0;
		prevDirectionValue = -1;
		if(destroyAfterEnd) {
			// Removes only this component, not the GameObject.
			Destroy(this);
		}
	}
}

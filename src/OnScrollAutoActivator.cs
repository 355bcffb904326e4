using UnityEngine;

/// <summary>
/// it is attached to item of inventory grid.
/// this script automatically sets the target object's active state.
/// 
/// </summary>
public class OnScrollAutoActivator : MonoBehaviour {

	public GameObject movingPanel;				//UIPanel what has scroll view.

	private Vector3 windowSize;					//set window size.
	private float scaleFactorInverse;			//inverse number of window's scale factor. 
												//panel's size * scale factor == world size.
	private float height;

	void Awake() {
		windowSize = (Vector3)Utility.WindowSize;
		scaleFactorInverse = 1.0f / Utility.WindowScaleFactor;
		height = 0.0f;

		// Only a UITexture supplies a height. Without one, the bottom bound gets no extra
		// allowance.
		UITexture tex = this.gameObject.GetComponent<UITexture>();
		if (tex != null) {
			height = tex.localSize.y;
		}
	}

	/// <summary>
	/// Sets the target object's active.
	/// </summary>
	public void resetActive() {
		this.gameObject.SetActive(isObjectInsidePanel);
	}

	/// <summary>
	/// Determines whether is object inside panel.
	/// </summary>
	/// <returns><c>true</c> object is inside panel; otherwise, <c>false</c>.</returns>
	private bool isObjectInsidePanel {
		get {
			if (movingPanel == null) {
				return true;	//if there's no movingPanel object, just show it.
			}

			// The panel offset is scaled back to window units and added to the item's local
			// offset. The result is the item's position relative to the window centre.
			Vector3 startPos = movingPanel.transform.localPosition * scaleFactorInverse;
			Vector3 targetPos = startPos + this.gameObject.transform.localPosition;

			//outside the window.
			if (targetPos.x < windowSize.x * -0.5f) {
				return false;
			}
			if (targetPos.x > windowSize.x * 0.5f) {
				return false;
			}
			if (targetPos.y < windowSize.y * -0.6f - height) {
				return false;
			}
			if (targetPos.y > windowSize.y * 0.6f) {
				return false;
			}

			return true;
		}
	}
}

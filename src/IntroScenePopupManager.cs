/*
 * Runs the intro scene. OnEnable initialises Config and fills the version label. It then either
 * plays the opening animation and later reveals the opening object through a coroutine, or shows
 * the opening at once. The skip button cuts the animation short.
 */
using UnityEngine;
using System.Collections;

public class IntroScenePopupManager : PopupManager {
	public GameObject openingAnimation;
	public GameObject opening;
    public UILabel verLabel;

	public static IntroScenePopupManager sharedManager {
		// Searches the scene on every access rather than caching.
		get { return FindObjectOfType(typeof(IntroScenePopupManager)) as IntroScenePopupManager; }
	}

	protected override void PopupDestroyed(PopupBase _popup) {
		base.PopupDestroyed(_popup);
	}
	
	private void OnEnable() {
		
		Config.Init();
		
		if(openingAnimation){
			((GameObject)openingAnimation).SetActive(true);
			StartCoroutine(AnimationWaitCoroutine());
		}
		else {
			opening.SetActive(true);
		}

        if(verLabel != null) {
            // Shown as app version followed by the build version in parentheses.
            verLabel.text = string.Format("{0}({1})", Application.version, Config.BUILD_VERSION);
        }

		
	}

	public void OnSkipButotnClicked()
	{
		if(openingAnimation){
			opening.SetActive(true);

			((GameObject)openingAnimation).SetActive(false);

			// Stops AnimationWaitCoroutine so it doesn't later toggle objects that skipping
			// already set.
			StopAllCoroutines();
		}
		
	}
	
	IEnumerator AnimationWaitCoroutine()
    {
		Animator animator = this.openingAnimation.GetComponent<Animator>();

		if (animator == null){
			yield break;
		}

		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

		float maxTime = stateInfo.length;
		// Disables the animator 0.03 s before the first state's length ends, holding the pose near
		// the last frame. After a one-second pause it shows the opening and waits a frame before
		// hiding the animation, so the opening is active first.
		yield return new WaitForSeconds(stateInfo.length - 0.03f);
		
		animator.enabled = false;

		yield return new WaitForSeconds(1.0f); 
		
		opening.SetActive(true);

		yield return null;
		
		openingAnimation.SetActive(false);
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Cut-in shown once when the character's skill gauge is full; it hides itself when done.
/// </summary>
public class UISkillReadyEffect : MonoBehaviour
{
	public float showTime = 1.5f;

	public void PlaySkillReadyAnimation()
	{
		gameObject.SetActive(true);
		// The character marks the cut-in as played, so it is not shown again for this charge.
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIManager_SkillReadyEffect_Start);
		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}

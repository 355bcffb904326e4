/*
 * Stacks the active event buttons vertically and hides the whole group while the option bundle is
 * open. It relayouts at start, whenever a button reports an active change, and when the option
 * bundle closes. Observers are added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class EventBundleManager : MonoBehaviour
{
	public GameObject[] eventButtonList;

	private void Start()
	{
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnEventButtonActiveChanged, Message.EventButtonActiveChanged);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnOptionBundleShow, Message.OptionBundleShow);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnOptionBundleHide, Message.OptionBundleHide);
		this.AlignButtonList();
	}

	private void Update()
	{
	}

	/// <summary>
	/// Only active buttons take a place, 90 units apart going down. For example, if buttons 0 and 2
	/// are active and button 1 is not, button 0 sits at y 0 and button 2 at y -90. The canvas
	/// version skips this layout.
	/// </summary>
	private void AlignButtonList()
	{
		if (Utility.IS_CANVAS_VERSION) return;

		int num = 0;
		for (int i = 0; i < this.eventButtonList.Length; i++)
		{
			if (this.eventButtonList[i].activeSelf)
			{
				this.eventButtonList[i].transform.localPosition = new Vector3(0f, (float)(-90 * num), 0f);
				num++;
			}
		}
	}

	private void OnEventButtonActiveChanged(Notification notification)
	{
		this.AlignButtonList();
	}

	protected void OnOptionBundleShow(Notification notification)
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Realigns after reactivating, because buttons may have changed while the group was hidden.
	/// </summary>
	protected void OnOptionBundleHide(Notification notification)
	{
		base.gameObject.SetActive(true);
		this.AlignButtonList();
	}

	protected void OnPopupClosed(Notification notification)
	{
		base.gameObject.SetActive(true);
		this.AlignButtonList();
	}

	private void OnDestroy()
	{
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnEventButtonActiveChanged); 
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnOptionBundleShow); 
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnOptionBundleHide); 
        }
	}
}

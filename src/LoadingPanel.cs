/*
 * Scene-wide loading overlay driven through static calls that do nothing when no instance exists
 * in the scene. Show and Hide toggle panelObject. Status posts a pooled LoadingStatusUpdated
 * notification, which this panel's own observer, registered in Start and removed in OnDestroy,
 * writes to labelStatus.
 */
using UnityEngine;

public class LoadingPanel : SceneSingleton<LoadingPanel>
{
	public GameObject panelObject;
	public UILabel labelStatus;

	void Start()
	{
		NotificationCenter.Instance.AddObserver(OnLoadingStatusUpdated, Message.LoadingStatusUpdated);
	}

	void OnDestroy()
	{
		if (NotificationCenter.Instance != null)
		{
			NotificationCenter.Instance.RemoveObserver(OnLoadingStatusUpdated);
		}
	}

	void Update()
	{
	}

	public static void ErrorPopup(string title, string message)
	{
		if (LoadingPanel.Instance != null)
		{
			LoadingPanel.Instance.showErrorPopup(title, message);
		}
	}

	public static void Status(string status)
	{
		if (LoadingPanel.Instance != null)
		{
			LoadingPanel.Instance.UpdateStatus(status);
		}
	}

	public static void Show()
	{
		if (LoadingPanel.Instance != null)
		{
			LoadingPanel.Instance.StartLoading();
		}
	}

	public static void Hide()
	{
		if (LoadingPanel.Instance != null)
		{
			LoadingPanel.Instance.EndLoading();
		}
	}

	private void StartLoading()
	{
		if (this.panelObject && this.panelObject.activeSelf == false)
		{
			this.panelObject.SetActive(true);
		}
	}

	private void EndLoading()
	{
		if (this.panelObject && this.panelObject.activeSelf == true)
		{
			this.panelObject.SetActive(false);
		}
	}

	/// <summary>
	/// The status goes through NotificationCenter rather than straight to the label, so any other
	/// observer of this message also receives it.
	/// </summary>
	private void UpdateStatus(string status)
	{
		Notification notif = Pool<Notification>.Instantiate();
		notif.message = Message.LoadingStatusUpdated;
		notif.userInfo.Add("status", status);
		NotificationCenter.Instance.SendNotification(notif);
	}

	void OnLoadingStatusUpdated(Notification notification)
	{
		// A status that is not a string arrives as null through the as cast.
		string status = notification.userInfo["status"] as string;

		if (labelStatus != null)
		{
			labelStatus.text = status;
		}
	}

	private void showErrorPopup(string title, string message)
	{
	}
}

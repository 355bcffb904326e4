/*
 * Plays a small popup that grows from a given world position to its layout position while a dark
 * backdrop fades, then pops in an OK button. Clicking the button sends SmallPopupClosed to
 * messageReceiver, or destroys the popup when no receiver is set. Subclasses call appear and can
 * hook nextButtonAppeared.
 */
using UnityEngine;

public class PopupSmallAppear : MonoBehaviour
{
	public UISprite darkness;

	private float darknessAlpha;

	public GameObject popupObject;

	private Vector3 popupCenterDestPosition;

	public UIButton okButton;

	private Vector3 okButtonOriginPosition;

	protected GameObject messageReceiver;

	void Awake()
	{
		SetInitialValues();
	}

	/// <summary>
	/// Records the layout position, backdrop alpha and button position, then hides all three until
	/// appear runs; a missing reference is only logged.
	/// </summary>
	protected void SetInitialValues()
	{
		if (darkness != null)
		{
			darknessAlpha = darkness.alpha;
			darkness.alpha = 0;
		}
		else
		{
			CGLog.Error("SET DARKNESS OBJECT");
		}

		if (popupObject != null)
		{
			popupCenterDestPosition = popupObject.transform.localPosition;
			popupObject.gameObject.SetActive(false);
		}
		else
		{
			CGLog.Error("SET POPUPOBJECT");
		}

		if (okButton != null)
		{
			okButtonOriginPosition = okButton.transform.localPosition;
			okButton.gameObject.SetActive(false);

			// The click handler is wired only when the button has no FunctionCallButton yet; an
			// existing one keeps its own receiver and function.
			FunctionCallButton btn = okButton.gameObject.GetComponent<FunctionCallButton>();
			if (btn == null)
			{
				btn = okButton.gameObject.AddComponent<FunctionCallButton>();
				btn.mReceiver = gameObject;				
				btn.functionName = "okButtonClicked";
			}
		}
		else
		{
			CGLog.Error("SET OK BUTTON");
		}
	}

	protected void appear(Vector3 _pos)
	{
		// The start is set in world space, while the destination is the local layout position.
		popupObject.transform.position = _pos;

		float time = 0.67f;

		popupObject.gameObject.SetActive(true);


		var tween = TweenPosition.Begin(popupObject, time, popupCenterDestPosition);
		tween.steeperCurves = true;
		tween.method = UITweener.Method.EaseOut;
		// When the move finishes, movePopupEnded waits 0.7 s before showing the OK button.
		tween.callWhenFinished = "movePopupEnded";
		tween.eventReceiver = gameObject;

		popupObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);

		var tween2 = TweenScale.Begin(popupObject, time, Vector3.one);
		tween2.method = tween.method;
		tween2.steeperCurves = tween.steeperCurves;

		var tween3 = TweenAlpha.Begin(darkness.gameObject, time, darknessAlpha, 0f);
		tween3.steeperCurves = tween.steeperCurves;
		tween3.method = tween.method;
	}

	protected virtual void movePopupEnded()
	{
		Invoke("nextButtonAppear", 0.7f);
	}

	protected virtual void nextButtonAppear()
	{
		okButton.gameObject.SetActive(true);
		okButton.transform.localPosition = okButtonOriginPosition;
		okButton.transform.localScale = new Vector3(0.03f, 0.03f, 0.03f);

		var tween = TweenScale.Begin(okButton.gameObject, 0.25f, Vector3.one);
		tween.steeperCurves = true;
		tween.method = UITweener.Method.EaseOut;

		nextButtonAppeared();
	}

	protected virtual void nextButtonAppeared()
	{

	}

	protected virtual void okButtonClicked()
	{
		if (messageReceiver != null)
		{
			messageReceiver.SendMessage("SmallPopupClosed", this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}

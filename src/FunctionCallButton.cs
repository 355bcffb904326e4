/*
 * Generic button that sends a named message to a receiver object when clicked. It copies the
 * receiver's layer onto itself on enable and on start so both sit on the same layer.
 */
using UnityEngine;

public class FunctionCallButton : MonoBehaviour
{
	public GameObject mReceiver;

	public string functionName;

	private void OnEnable()
	{
		this.SetLayer();
	}

	private void Start()
	{
		this.SetLayer();
	}

	private void SetLayer()
	{
		// With no receiver set, the layer stays as it is.
		if (this.mReceiver != null)
		{
			base.gameObject.layer = this.mReceiver.layer;
		}
	}

	public void setReceiver(GameObject _g)
	{
		this.mReceiver = _g;
	}

	/// <summary>
	/// Logs a warning and sends nothing when the receiver or the function name is null.
	/// </summary>
	private void OnClick()
	{
		if (this.mReceiver == null)
		{
			CGLog.Warning("RECEIVER ISN'T SET");
		}
		else if (this.functionName == null)
		{
			CGLog.Warning("FUNCTION NAME ISN'T SET");
		}
		else
		{
			CGLog.Normal("FunctionCallButton: " + this.functionName + " TO " + this.mReceiver);
			this.mReceiver.SendMessage(this.functionName);
		}
	}
}

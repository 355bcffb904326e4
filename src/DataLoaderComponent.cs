/*
 * Downloads map data files and stores each one under its source name, while a dark overlay blocks
 * touch input. Each finished request, whether it failed or succeeded, adds one to a shared
 * counter. When that counter equals the requested count, the overlay and its label are hidden and
 * every receiver object gets a "dataLoadEnded" message. Download errors pile up in an error label
 * that stays visible only if at least one request failed.
 */
using UnityEngine;
using System.Collections;

public class DataLoaderComponent : MonoBehaviour {

	public UISprite darkness;
	public UILabel label;
	public UILabel errorLabel;
	public GameObject[] messageReceiverList;

	public bool isTestVersion=false;

	int dataLoadCount=0;
	int dataLoadReqCount=0;
	bool dataLoadFailed=false;

	/// <summary>
	/// Builds the address from a fixed base, then "map" or "map_test" depending on isTestVersion,
	/// then "/" + src + ".xml"; for example, src "stage1" ends in "map/stage1.xml".
	/// </summary>
	IEnumerator dataLoadWithSrc(object _arg){
		string src = _arg.ToString();
		string url = "http://mapdata.example/";
		if (isTestVersion) {
			url += "map_test";
		} else {
			url += "map";
		}
		url += "/" + src + ".xml";

		WWW webObject = new WWW(url);
		yield return (webObject);
		// A request that did not finish returns before being counted.
		if (webObject.isDone == false)
			yield break;
		
		if (webObject.error != null) {
			dataLoadFailed = true;
			errorLabel.text += webObject.error + "\n\n";
			dataLoadCount++;
			// The equality test means completion fires exactly once, on the request that brings
			// the count up to the total.
			if(dataLoadCount==dataLoadReqCount){
				dataLoadEnded();
				sendMessageLoadEnded();
			}
			yield break;
		}

		string text = webObject.text;
		try {
		} catch (System.Exception e) {
			errorLabel.text += e.ToString() + "\n\n";
		} finally {
			// The downloaded text is saved under the src key before the counter advances, so it is
			// stored by the time receivers are told loading ended.
			Utility.saveValue(src, webObject.text);
			
			dataLoadCount++;
			if(dataLoadCount==dataLoadReqCount){
				dataLoadEnded();
				sendMessageLoadEnded();
			}
		}
	}
	public void sendMessageLoadEnded(){
		foreach(GameObject obj in messageReceiverList){
			obj.SendMessage("dataLoadEnded");
		}
	}
	/// <summary>
	/// Turns touch back on for the UICamera above this object and makes the overlay and its label
	/// fully transparent.
	/// </summary>
	void dataLoadEnded(){
		UICamera cam = NGUITools.FindInParents<UICamera>(this.gameObject);
		cam.useTouch = true;
		darkness.alpha = 0F;
		label.alpha = 0F;
		errorLabel.alpha = dataLoadFailed ? 1F : 0F;
	}
}

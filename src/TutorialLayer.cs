/*
 * Base class for tutorial step layers. Subclasses override SetTutorialData to show their content
 * and call StopGame and TutorialEnd, which pass the pause state and the step's end to the
 * TileTutorialManager set through manager. SetTutorialData also places the mask widget over a
 * named object and, for targetTile steps, posts the tile coordinates. SetShade must supply the two
 * shade sprites before shade handling, which picks the UI or game shade by step type.
 */
using UnityEngine;

public class TutorialLayer : MonoBehaviour {

	UISprite shadeGamePanel = null;
	UISprite shadeUIPanel = null;
	public UIWidget maskWidget;
	
	protected UISprite currentShade;

	public TutorialData tutorialData;
	TileTutorialManager parentManager;
	
	public TileTutorialManager manager
	{
		set{ parentManager = value; }
	}
	protected float shadeAlpha;	

	public int blockRenderQueueStartValue = 0;
	public int shadeRenderQueueStartValue = 0;

	void Awake(){
		
		shadeAlpha = 0.68f;
		currentShade = null;		
		InitLayer ();
	}

	protected virtual void InitLayer(){
		
	}
	
	public void SetShade (UISprite _game, UISprite _ui)
	{
		shadeGamePanel = _game;
		shadeUIPanel = _ui;
		UIPanel panel = shadeGamePanel.gameObject.GetComponentInParent<UIPanel> ();
		// The render queue base comes from the UIPanel above the game shade.
		shadeRenderQueueStartValue = panel.startingRenderQueue;
	}


	protected void setShadeHole(int _left, int _bottom, int _right, int _top)
	{
		if (currentShade != null) {
			currentShade.spriteName = "tutorial_shadow";
			
			float width  = 1000f * Utility.WindowScaleFactor;
			float height = 1000f * Utility.WindowScaleFactor;
			
			// Spans are inclusive, so left 2 to right 4 gives 3 tiles and a width of 3000 times
			// WindowScaleFactor.
			float x = Mathf.Abs(_right - _left) + 1;
			float y = Mathf.Abs(_top - _bottom) + 1;
			
			width  *= x;
			height *= y;
			
			currentShade.width  = (int)width;
			currentShade.height = (int)height;
		}
	}

	public virtual void SetTutorialData(TutorialData _data)
	{
		tutorialData = _data;
		SetMaskWidget ();

		// A targetTile step carries "x,y" in EtcData, e.g. "3,5" posts coords (3,5); bad input
		// only logs an error and the step continues.
		if(tutorialData.EtcType == "targetTile")
		{
			try
			{
				string[] strings = tutorialData.EtcData.Split(',');
				Vector2 coords = Vector2.zero;
				coords.x = float.Parse(strings[0]);
				coords.y = float.Parse(strings[1]);
				System.Collections.Generic.Dictionary<string, object> messageData = new System.Collections.Generic.Dictionary<string, object>();
				messageData.Add("coords",coords);
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TutorialLayer_Force_TargetTile,messageData);
			}catch(System.Exception e)
			{
				Debug.LogError ("이거슨!! CSV 에 값이 정확하게 입력되어있지 않음!!! targetTile로 되어있으면 좌표값이 제대로 입력 되어있어야 함!!!   "+e);
			}
		}

	}

	protected void SetMaskWidget ()
	{
		if (maskWidget != null) {
			if (string.IsNullOrEmpty (tutorialData.Mask)) {
				maskWidget.gameObject.SetActive (false);
			} else {
				maskWidget.gameObject.SetActive (true);
				// "block" only resizes the mask where it is; any other value is looked up as a
				// scene object name and the mask is moved onto that object.
				if (tutorialData.Mask == "block") {
					maskWidget.width = tutorialData.MaskWidth;
					maskWidget.height = tutorialData.MaskHeight;
				} else {
					GameObject maskedObject = GameObject.Find (tutorialData.Mask);
					if (maskedObject != null) {
						maskWidget.transform.position = maskedObject.transform.position;

						maskWidget.width = tutorialData.MaskWidth;
						maskWidget.height = tutorialData.MaskHeight;

						maskWidget.transform.localPosition += tutorialData.MaskRevisionPosition;
					} else {
						maskWidget.gameObject.SetActive (false);
						Debug.LogWarning ("마스크를 씌울 오브젝트를 찾지 못했음(동일한 이름 없음)  " + tutorialData.Mask);
						// If the named object is missing, the step is to end at once. SetTutorialData
						// runs before the manager is set, so this end reaches no manager and the step
						// goes on without its mask.
						TutorialEnd ();
						return;
					}
				}
			}
		}
	}

	private void SetShadeWithType ()
	{
		// Both shades are cleared first so only the chosen one stays visible.
		shadeGamePanel.alpha = 0;
		shadeUIPanel.alpha = 0;	
		

		if (tutorialData.isUsingUIPanel) {
			currentShade = shadeUIPanel;
			currentShade.depth = 99;
		} else {
			currentShade = shadeGamePanel;
			currentShade.depth = -100;
		}

		currentShade.alpha = shadeAlpha;
	}

	protected void TutorialEnd()
	{
		// Resumes time only if this step paused it, then reports the end; without a manager
		// neither happens.
		if (tutorialData.PauseGame && parentManager != null) {
			
			parentManager.ChangeTimeStatus (false);
		}
		
		if (parentManager != null) {
			parentManager.CurrentLayerEventEnd ();
		}
	}

	protected void StopGame ()
	{
		if (tutorialData != null) {
			if (parentManager != null) {
				parentManager.ChangeTimeStatus (tutorialData.PauseGame);
			}
		}
	}



}

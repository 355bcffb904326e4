/*
 * Drives the in-game score panel, showing the stage and remaining moves and turning each score
 * into a star count, a progress bar fill and an arrow angle. Each of these is eased toward its
 * target by a restartable coroutine. SetScoreStarGrade loads the map's star thresholds and must
 * run before Score is set, because Score reads that list. The starCount field is shared: Score
 * writes it and the gear coroutines read it to set their rotation tempo. In star stages Awake
 * switches to token mode, which hides the score widgets and counts collected tokens from
 * block-collect notifications.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasicGamePanel : MonoBehaviour {
	#region Public Fields
	
	/// <summary>
	/// 스테이지 ##
	/// </summary>
	public UILabel stageLabel;
	
	public int Stage {
		set {
			// The localized "stage" text holds a "##" placeholder that is replaced by the stage
			// number.
			string stageText = Localization.Get ("stage");
			stageText = stageText.Replace ("##", value.ToString());
			stageLabel.text = stageText;
		}
	}
	
	/// <summary>
	/// 남은 턴 수
	/// </summary>
	public UILabel turnLabel;
	public UISprite turnSprite;
	
	public int MoveCount {
		set { turnLabel.text = value.ToString();
			// Five or fewer moves pick the warning circle; the same threshold drives the label
			// bounce in MoveCountBouncAnimation.
			if (value <= 5)
			{
				turnSprite.spriteName = "ui_move_circle_1";
			} else {
				turnSprite.spriteName = "ui_move_circle_0";
			}
		}
	}

	/// <summary>
	/// 미션 계측기
	/// </summary>
	public UIProgressBar missionProgress;
	/// <summary>
	/// 미션 계측기 화살표
	/// </summary>
	public GameObject missionProgressArrow;
	
	/// <summary>
	/// 현재 점수 이름
	/// </summary>
	public UILabel scoreNameLabel;
	
	/// <summary>
	/// 현재 점수
	/// </summary>
	public UILabel scoreLabel;
	
	public List<GameObject> starObjectList;
	public List<UISprite> starSpriteList;
	/// <summary>
	/// 각 스타 단계별 표현값
	/// 0단계~1차/2차/3차 시작 구간/3차 끝구간
	/// </summary>
	public Vector2[] fillAmounts;
	/// <summary>
	/// For each star stage, the pair of arrow angles that rate is interpolated between, indexed
	/// like fillAmounts.
	/// </summary>
	public Vector2[] fillArrowAngles;
	
	public UISprite gearSprite;
	public UISprite[] gears;
	/// <summary>
	/// For each entry of gears, the step angle is 360 divided by this value; a zero entry leaves
	/// that gear still.
	/// </summary>
	public int[] gearsT;
	/// <summary>
	/// Score thresholds from the map data plus one cap appended by SetScoreStarGrade; Score picks
	/// the first entry greater than the score, so entries are read in order.
	/// </summary>
	private List<int> starScoreRateList;
	
	public UISprite tokenSprite;
	public UILabel tokenLabel;
    
    public UISprite panelBG;
	
	public int tokenCount;
	public bool isTokenMode;
	#endregion

	#region Private Fields
	/// <summary>
	/// Star count from the previous Score set, used here to play the star sound when the count
	/// rises.
	/// </summary>
	private int lastStarCount;
	private int starCount;

	public int Score {
		set { 
			// Default for a score at or above every threshold: the last index, which is the
			// appended cap.
			starCount = starScoreRateList.Count - 1;
			int score = value;
			scoreLabel.text = score.ToString();

			// Finds the first threshold above the score; e.g. with thresholds 1000, 2000, 3000,
			// 8000 a score of 1500 gives starCount 1.
			for (int i=0; i<starScoreRateList.Count; i++)
			{
				if (score < starScoreRateList[i])
				{
					starCount = i;
					break;
				}
			}

			// Rate is the score divided by that threshold, 1500/2000 = 0.75 in the example; at or
			// past the cap it can exceed 1, which Mathf.Lerp clamps.
			float rate = (float)score / (float)starScoreRateList[starCount];

			// Clamping starCount to the view arrays also caps the stars lit below and the gear
			// tempo, since both read this field.
			if (starCount >= fillAmounts.Length)
			{
				starCount = fillAmounts.Length - 1;
			}

			if (starCount >= fillArrowAngles.Length)
			{
				starCount = fillArrowAngles.Length - 1;
			}

			Vector2 targetFillView = fillAmounts[starCount];
			Vector2 targetArrowView = fillArrowAngles[starCount];

			float target = Mathf.Lerp(targetFillView.x, targetFillView.y, rate);
			float arrowTarget = Mathf.Lerp(targetArrowView.x, targetArrowView.y, rate);
			// The string forms of Stop and Start let a new score cancel the running tween by name
			// and restart it from the bar's current value.
			StopCoroutine("ProgressAnimationCoroutine");
			StartCoroutine("ProgressAnimationCoroutine", target);
			StopCoroutine("ArrowAnimationCoroutine");
			StartCoroutine ("ArrowAnimationCoroutine", arrowTarget);

			// Lights every star below starCount; stars are turned on here and hidden again only by
			// SetScoreStarGrade.
			for (int i=0; i<starCount; i++)
			{
				if (!starSpriteList[i].gameObject.activeSelf)
				{
					starSpriteList[i].gameObject.SetActive (true);
				}
			}

			// Plays the star sound once per rise in star count rather than on every score change.
			if (lastStarCount < starCount)
			{
				SoundManager.PlayGameSceneSound (EGameSceneSound.GetStar);
			}
			lastStarCount = starCount;
		}
	}
	#endregion

	#region Public Methods
	public void SetScoreStarGrade()
	{
		Debug.Log ("SetMissionData()");
		
		MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(SceneSingleton<GameManager>.Instance.rawMapData.index);
		starScoreRateList = mapData.GetStarScoreRateList();
		// Appends a cap 5000 above the last threshold, e.g. 1000, 2000, 3000 gain 8000, so scores
		// past the top star still fill a final segment.
		starScoreRateList.Add (starScoreRateList [starScoreRateList.Count - 1] + 5000);
		for (int i=0; i<starSpriteList.Count; i++)
		{
			starSpriteList[i].gameObject.SetActive(false);
		}
		// Setting Score to 0 resets the bar, the arrow and lastStarCount for the new map.
		Score = 0;
	}
	
	#endregion

	#region Monobehaviour
	
	void Awake() {
		SceneSingleton<NotificationCenter>.Instance.AddObserver(On_UIBlockCollectEffect_Move_End, Message.UIBlockCollectEffect_Move_End);

		// Star stages use token mode and their own background sprite; the background changes only
		// if one is assigned.
		if (UserDataManager.Instance.IsStarStage)
		{
			isTokenMode = true;
			if (panelBG != null)
			{
				panelBG.spriteName = "ui_score_starstage_bg";
			}
		}
		else
		{
			isTokenMode = false;
			if (panelBG != null)
			{
				panelBG.spriteName = "ui_score_bg";
			}
		}
		SetToken(isTokenMode);
		StartCoroutine (MoveCountBouncAnimation());
		
		StartCoroutine(GearRotateAnimation());
		// Only gears with a nonzero gearsT entry get a sub gear coroutine, started by name with
		// its index.
		for (int i=0; i<gearsT.Length; i++)
		{
			if (gearsT[i] != 0)
			{
				StartCoroutine("SubGearRotateAnimation", i);
			}
		}
	}
	
	#endregion
	
	#region Private Methods

	private void SetToken(bool flag)
	{
		// The flag shows the token widgets and hides the score widgets, or the reverse.
		tokenLabel.gameObject.SetActive(flag);
		tokenSprite.gameObject.SetActive(flag);
		
		scoreLabel.gameObject.SetActive(!flag);
		scoreNameLabel.gameObject.SetActive(!flag);
		for (int i=0; i<starObjectList.Count; i++)
		{
			starObjectList[i].SetActive(!flag);
		}
		missionProgress.gameObject.SetActive (!flag);
	}
	
	private void On_UIBlockCollectEffect_Move_End(Notification notification){
		
		GameObject target = (GameObject)notification.userInfo ["target"];
		string uid = (string)notification.userInfo ["uid"];
		int colorCode = (int)notification.userInfo["color"];
		int score = (int)notification.userInfo["score"];
		string type = (string)notification.userInfo["type"];
		
		// Only token collections change this panel: the shared MissionManager counter is
		// incremented and then shown.
		if (uid == "token")
		{
			SceneSingleton<MissionManager>.Instance.collectedToken++;
			tokenLabel.text = SceneSingleton<MissionManager>.Instance.collectedToken.ToString();
		}
	}

	private IEnumerator MoveCountBouncAnimation()
	{
		TransformBehaviour tb = turnLabel.GetComponent<TransformBehaviour>();
		if (tb == null)
			tb = turnLabel.gameObject.AddComponent<TransformBehaviour>();

		// Polls once a second; at five or fewer moves it bounces the label's scale 1 to 1.5 to 1
		// and paints it the warning color.
		GameManager manager = SceneSingleton<GameManager>.Instance;
		while(true)
		{
			if (manager.moveCount <= 5)
			{
				tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(1f, 1.5f, 1f, TransformMethod.Bounce));
				turnLabel.color = moveCountWarningColor;
			} else {
				turnLabel.color = moveCountNormalColor;
			}
			// Completion is checked after the color is set, so the label ends on the normal color
			// when the loop stops.
			if (SceneSingleton<GameManager>.Instance.missionComplete)
			{
				turnLabel.color = moveCountNormalColor;
				yield break;
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	public Color moveCountNormalColor;
	public Color moveCountWarningColor;
	
	
	private IEnumerator ProgressAnimationCoroutine(object obj)
	{
		float target = (float)obj;
		float current = missionProgress.value;
		
		float accumTime = 0f;
		float time = 1f;
		// Frame time is capped at 1/30 s so one slow frame cannot jump the bar; at 10 fps the one
		// second of tween time spreads over 30 frames, about 3 s.
		float minDelta = 1f/30f;
		yield return null;
		while (accumTime < time)
		{
			float deltaTime = Time.deltaTime;
			if (deltaTime > minDelta)
			{
				deltaTime = minDelta;
			}
			accumTime += deltaTime;
			missionProgress.value = Mathf.Lerp(current, target, accumTime/time);
			yield return null;
		}
		missionProgress.value = target;
	}

	private IEnumerator ArrowAnimationCoroutine(object obj)
	{
		float target = (float)obj;
		float current = missionProgressArrow.transform.localRotation.eulerAngles.z;

		// eulerAngles.z lies in 0 to 360, so a start far above the target drops by a full turn;
		// e.g. 350 toward 20 becomes -10 toward 20, a 30 degree turn.
		if (current-target>180f)
		{
			current-=360f;
		}
		yield return null;

		TransformBehaviour tb = missionProgressArrow.GetComponent<TransformBehaviour>();
		if (tb == null)
			tb = missionProgressArrow.AddComponent<TransformBehaviour>();
		// Stops any arrow tween still running on the TransformBehaviour before starting the new
		// 0.1 s one.
		tb.StopAllCoroutines();
		tb.PlayAnimation(tb.localRotateFunc, TransformData<float>.Init(current, target, 0.1f));
	}
	
	private IEnumerator GearRotateAnimation()
	{
		if (gears == null)
			yield break;
		
		TransformBehaviour tb = gearSprite.gameObject.GetComponent<TransformBehaviour>();
		if (tb == null)
			tb = gearSprite.gameObject.AddComponent<TransformBehaviour>();
		
		float rotation = 0f;
		while (true)
		{
			rotation = tb.transform.localRotation.eulerAngles.z;
			// Each step turns the gear 10 degrees over 0.1 s from its current angle.
			tb.PlayAnimation(tb.localRotateFunc, TransformData<float>.Init(rotation, rotation+10f, 0.1f));
			
			// The pause between steps halves with each star: 2, 1, 0.5 and 0.25 s for star counts
			// 0 to 3.
			if (starCount == 0)
			{
				yield return new WaitForSeconds(2f);

			} else if (starCount == 1)
			{
				yield return new WaitForSeconds(1f);

			} else if (starCount == 2)
			{
				yield return new WaitForSeconds(0.5f);

			} else if (starCount == 3)
			{
				yield return new WaitForSeconds(0.25f);

			}
		}
	}
	
	private IEnumerator SubGearRotateAnimation(object obj)
	{
		int index = (int)obj;
		UISprite sprite = gears[index];
		int geart = gearsT[index];
		if (geart == 0)
			yield break;
		
		TransformBehaviour tb = sprite.gameObject.GetComponent<TransformBehaviour>();
		if (tb == null)
			tb = sprite.gameObject.AddComponent<TransformBehaviour>();
		
		float rotation = 0f;
		// Step angle per tick; e.g. a gearsT value of 12 gives 30 degrees.
		float angle = 360f/(float)geart;
		while (true)
		{
			rotation = tb.transform.localRotation.eulerAngles.z;
			tb.PlayAnimation(tb.localRotateFunc, TransformData<float>.Init(rotation, rotation+angle, 0.1f));
			
			// Uses the same tempo table as the main gear, so all gears speed up together as stars
			// are earned.
			if (starCount == 0)
			{
				yield return new WaitForSeconds(2f);
				
			} else if (starCount == 1)
			{
				yield return new WaitForSeconds(1f);
				
			} else if (starCount == 2)
			{
				yield return new WaitForSeconds(0.5f);
				
			} else if (starCount == 3)
			{
				yield return new WaitForSeconds(0.25f);
				
			}
		}
	}
	#endregion
	
}

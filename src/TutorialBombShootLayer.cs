/*
 * Shows a drag tutorial from one tile to another. It locks input to those two tiles, outlines the
 * area between them, and loops a finger animation from source to target while a mask fades out
 * whenever something is pressed. SetTutorialData drives setup from the step's coordinates, and
 * StartAnimation places the sprites. SetInitial, MoveFinger and ShowDrop then call each other in a
 * loop that isPlaying can break at each step, and the tile pair is exposed to the manager through
 * holdedTile and targetTile.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class TutorialBombShootLayer : TutorialLayer
{
	public GameObject dialogueObject;

	public UILabel label;
	public UISprite arrow;
	public UISprite finger;

	public UIWidget dragWidget;
	public UIWidget dropWidget;

	public UISprite bombHereSprite;
	public UISprite dragAreaSprite;

	private Tile mHoldedTile;
	public Tile holdedTile { get { return mHoldedTile; } }

	private Tile mTargetTile;
	public Tile targetTile { get { return mTargetTile; } }

	TileManager tManager;
	List<Tile> showTileList;

	Vector3 startPos;
	Vector3 destPos;

	bool isPlaying;

	private TutorialDialogueLayer mDialogueLayer;

	public TutorialDialogueLayer DialogueLayer {
		set {
			this.mDialogueLayer = value;
			// Assigning a dialogue layer always hides its ok button.
			mDialogueLayer.setOkButtonVisible (false);
		}
	}

	public bool isPlayingAnimation {
		set {
			isPlaying = value;

			// Setting true restarts the loop from the start tile. Setting false hides the drag and
			// drop widgets, the drag area and the finger, and any pending steps return early.
			if (value == true) {
				SetInitial ();
			} else {
				dragWidget.alpha = 0.0f;
				dropWidget.alpha = 0.0f;
				dragAreaSprite.alpha = 0.0f;
				finger.alpha = 0.0f;
			}
		}
	}

	void Start(){

		// label이 뜨지 않아 label 이 포함된 부모객체의 위치를 저장(DialogueLayer 이 부모 object 이며 DialogueLibrary.cs 이 부여되어 있음) ,
		// TutorialBombShootLayer 객체에 GameLayerParents.instace(마치 main 객체처럼) 의 로컬포지션, 로컬스케일(블럭을 1.13배 확대)을 복사한 후에,
		// 부모객체의 위치를 다시 복원하여 label 이 표시되도록 함.
		// TutorialBombShootLayer 는 object position 은 즉 (0,0,0) 이며 그것의 local position, local scale 값을 이용하여 위치계산

		Vector3 tempPosKeep = label.transform.parent.position;

		// 리줌시 위치 설정.
		this.transform.localPosition = GameLayerParents.Instance.transform.localPosition;
		// Copying the game layer's local position and scale lets tile local positions, which
		// StartAnimation uses, line up with the board here.
		this.transform.localScale = GameLayerParents.Instance.transform.localScale;

		// make labelText shown
		label.transform.parent.position = tempPosKeep;
	}


	void OnEnable()
	{
		// 시작할 때 stopCoroutine, invoke를 취소할 때 사용.
		StartCoroutine("MaskAlphaAnimationCoroutine");
	}

	void OnDisable()
	{
		// The coroutine was started by name in OnEnable, which is what allows it to be stopped by
		// the same name here.
		StopCoroutine("MaskAlphaAnimationCoroutine");
		this.showTileList.Clear();
		// Drops any pending SetInitial, so the loop does not resume after the layer is hidden.
		CancelInvoke();
	}

	void OnDestroy()
	{
		this.showTileList.Clear();
		CancelInvoke();
	}

	protected override void InitLayer()
	{
		base.InitLayer();

		showTileList = new List<Tile>();
		tManager = SceneSingleton<TileManager>.Instance;
	}

	public override void SetTutorialData(TutorialData _data)
	{
		base.SetTutorialData(_data);

		// Without the TileManager that InitLayer looked up, the step ends at once.
		if (tManager == null)
		{
			this.TutorialEnd();
			return;
		}
		// BombMake steps show only the area and the finger, without the drag and drop hints.
		if (_data.DataType == ETutorialDataType.BombMake)
		{
			dragWidget.gameObject.SetActive(false);
			dropWidget.gameObject.SetActive(false);
		}

		Vector2 fromCoord = Vector2.zero;
		Vector2 toCoord = Vector2.zero;
		// Invalid coordinates end the step with a warning.
		if (_data.GetCoords (ref fromCoord, ref toCoord) == false)
		{
			Debug.LogWarning("튜토리얼 데이터에 좌표값이 잘못 들어가져 있음!");
			this.TutorialEnd();
			return;
		}

		this.mHoldedTile = tManager.GetTile(fromCoord);
		this.mTargetTile = tManager.GetTile(toCoord);

		// Only the two chosen tiles keep their colliders, so touches elsewhere on the board hit
		// nothing.
		foreach (var tile in tManager.tileDict.Values)
		{
			if (tile != this.mHoldedTile && tile != mTargetTile)
			{
				tile.collider.enabled = false;
			} else
			{
				tile.collider.enabled = true;
			}
		}

		// The drag area sits at the midpoint of the two tiles. The mask is moved to the same world
		// position and then shifted by the step's revision offset.
		dragAreaSprite.transform.localPosition = (mHoldedTile.transform.localPosition + mTargetTile.transform.localPosition) / 2.0f;
		maskWidget.transform.position = dragAreaSprite.transform.position;

		// revision.
		maskWidget.transform.localPosition += this.tutorialData.MaskRevisionPosition;
		// Each tile spans 80 units, so from (2,3) to (4,3) gives a width of 80*(2+1)=240 and a
		// height of 80*(0+1)=80.
		dragAreaSprite.width = 80 * ((int)Mathf.Abs(fromCoord.x - toCoord.x) + 1);
		dragAreaSprite.height = 80 * ((int)Mathf.Abs(fromCoord.y - toCoord.y) + 1);

		StartAnimation(this.mHoldedTile, this.mTargetTile);
		SetTextLate();
	}


	public void SetTextLate()
	{
		this.label.text = Localization.Get(this.tutorialData.Dialogue);
		this.label.alpha = 1.0f;
	}

	void FindShowTile(bool _horizontal, Tile startTile, Tile destTile)
	{
		// Collects the tiles of the switch match that swaps startTile with destTile, keeping only
		// tiles of startTile's colour other than the pair itself, without duplicates.
		List<MatchCandidateData> candidateDataList = new List<MatchCandidateData>();
		List<Tile> retActiveMakeBombTiles = new List<Tile>();
		int horizontalMatchCount = 0;
		int verticalMatchCount = 0;
		MatchMaker.GetMatchCandidateDataList(tManager.tileDict, ref candidateDataList, ref retActiveMakeBombTiles, ref horizontalMatchCount, ref verticalMatchCount);

		for (int i = 0; i < candidateDataList.Count; i++)
		{
			MatchCandidateData cData = candidateDataList[i];
			if (cData.switchMatch && cData.keyTile == startTile && cData.targetTile == destTile)
			{
				foreach (Tile t in cData.candidateTileList)
				{
					if (t == this.mTargetTile || t == this.mHoldedTile)
					{
						continue;
					}

					if (t.Color != startTile.Color)
					{
						continue;
					}

					if (showTileList.Contains(t))
					{
						continue;
					}

					if (t.kinematicBlockContainer != null)
					{
						// 이동 힐 때 컨테이너의 월드 포지션이 변하므로 부모를 바꿔준 뒤 다시 넣어줘야 한다.
						Vector3 before = t.kinematicBlockContainer.transform.localPosition;
						// After the container is reparented under this layer, its old local
						// position is restored and its depth is reset.
						t.kinematicBlockContainer.transform.parent = this.transform;
						t.kinematicBlockContainer.transform.localPosition = before;
						t.kinematicBlockContainer.ResetBlockDepth();
					}

					showTileList.Add(t);
				}
			}
		}
	}

	void StartAnimation(Tile startTile, Tile destTile)
	{
		this.isPlaying = true;

		startPos = startTile.transform.localPosition;
		destPos = destTile.transform.localPosition;

		var scaleFactor = Utility.WindowScaleFactor;

		// Sprite size and widget offsets scale with Utility.WindowScaleFactor; the drag and drop
		// widgets sit 30 scaled units above their tiles.
		float width = bombHereSprite.width * scaleFactor;
		float height = bombHereSprite.height * scaleFactor;

		bombHereSprite.transform.localPosition = startPos;
		bombHereSprite.width = (int)width;
		bombHereSprite.height = (int)height;
		bombHereSprite.alpha = 0.0f;

		Vector3 v = new Vector3(0, 30, 0) * scaleFactor;
		dragWidget.transform.localPosition = (startPos + v);

		Vector3 v2 = new Vector3(0, 30, 0) * scaleFactor;
		dropWidget.transform.localPosition = (destPos + v2);

		// This is the angle of the start-to-target vector in degrees minus 90, so the arrow,
		// stretched to the distance, points along it. A target straight to the right gives 0 - 90
		// = -90 degrees.
		float da = Mathf.Atan2(destPos.y - startPos.y, destPos.x - startPos.x) * 180.0f / Mathf.PI - 90.0f;
		float dd = Vector3.Distance(startPos, destPos);
		arrow.height = (int)dd;
		arrow.transform.localPosition = startPos;
		arrow.transform.localRotation = Quaternion.Euler(0, 0, da);
		arrow.alpha = 0.0f;

		SetInitial();
	}

	void SetInitial()
	{
		// Every loop step checks isPlaying first, so setting it false stops the loop at the next
		// step.
		if (this.isPlaying == false)
		{
			return;
		}

		finger.transform.localPosition = startPos;
		finger.alpha = 1.0f;

		dragWidget.alpha = 1.0f;
		dropWidget.alpha = 0.0f;

		MoveFinger ();
	}

	void MoveFinger()
	{
		if (this.isPlaying == false)
		{
			return;
		}

		// The duration is 0.01 seconds per unit, so a 160-unit drag takes 1.6 seconds; when the
		// tween ends it calls ShowDrop by name.
		float distance = Vector3.Distance(startPos, destPos) * 0.01f;
		TweenPosition tp = TweenPosition.Begin(finger.gameObject, distance, destPos);
		tp.eventReceiver = this.gameObject;
		tp.callWhenFinished = "ShowDrop";
	}

	void ShowDrop()
	{
		if (this.isPlaying == false)
		{
			return;
		}

		dragWidget.alpha = 0.0f;
		dropWidget.alpha = 1.0f;

		// After 1.1 seconds, SetInitial puts the finger back at the start and the loop repeats.
		Invoke("SetInitial", 1.1f);
	}

	private IEnumerator MaskAlphaAnimationCoroutine()
	{
		var inputController = SceneSingleton<InputController>.Instance;
		// The mask's alpha at start is the level it fades back to.
		float originAlpha = maskWidget.alpha;

		bool hide = false;
		var tb = maskWidget.gameObject.AddComponent<TransformBehaviour>();

		while (true)
		{
			// The hide flag makes each change play a single 0.3 second fade: to 0 when a press
			// begins, and back when it ends.
			if (inputController.LeftHitObject != null && hide == false)
			{
				hide = true;
				tb.PlayAnimation(tb.alphaFunc, TransformData<float>.Init(originAlpha, 0.0f, 0.3f));
			} else if (inputController.LeftHitObject == null && hide == true)
			{
				hide = false;

				tb.PlayAnimation(tb.alphaFunc, TransformData<float>.Init(0.0f, originAlpha, 0.3f));
			}
			yield return null;
		}
	}
}

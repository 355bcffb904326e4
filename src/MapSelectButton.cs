/*
 * Shows one stage on the map and opens it on click. setDatas fills the button from a MapData. The
 * background sprite follows hard level, unlock state and stage type, and the label shows the
 * one-based stage number. The star sprite comes from the best score, and a character marker
 * appears when an uncollected stage-reward character belongs to this stage. A click on an unlocked
 * stage zooms the plate onto the button and hands the data to MapSceneManager.SetStage.
 */
using System.Collections;
using UnityEngine;

public class MapSelectButton : MapButtonWithoutUIButton
{
	[SerializeField]
	private MapData mData;

	public UILabel nLabel;

	public UISprite bgImage;

	public UISprite star;

	public int chapter;

	public int level;

	public UISprite giftImage;

	public UISprite timeSprite;

	public GameObject objectCharacter;

	private bool isUnlocked;

	/// <summary>
	/// Click count; in test mode or with the clear cheat, the twelfth and later clicks open even a
	/// locked stage, since the check runs before count is incremented.
	/// </summary>
	private int count;

	protected override void initButtonAndSetAreaSprite()
	{
		base.initButtonAndSetAreaSprite();
		areaSprite = bgImage;
	}

	public void setDatas(int _chapter, int _level, bool _isLocked)
	{
		CGLog.Warning("DEPRECATED METHOD");
		// The lock flag is ignored; unlock state comes from the loaded data.
		mData = Singleton<GameDataManager>.Instance.GetMapData(_chapter, _level);
		setDatas(mData);
	}

	public void setDataWithPrevData()
	{
		setDatas(mData);
	}

	public void setDatas(MapData _m)
	{
		mData = _m;
		// Null data only shows "0" and leaves every other widget unchanged.
		if (mData == null)
		{
			nLabel.text = "0";
			return;
		}
		nLabel.alpha = 1f;
		bgImage.alpha = 1f;
		giftImage.alpha = 1f;
		string spriteName = string.Empty;
		isUnlocked = mData.IsUnlocked;
		// Only hard level 1 uses the hard sprites at 66 by 50; other stages use type sprites at 50
		// by 46, with unknown types falling back to the rune pair.
		if (_m.HardLevel == 1)
		{
			spriteName = ((!isUnlocked) ? "btn_stage_hard_off" : "btn_stage_hard_on");
			bgImage.spriteName = spriteName;
			bgImage.width = 66;
			bgImage.height = 50;
		}
		else
		{
			EStageType stageType = mData.StageType;
			if (stageType == EStageType.Rune)
			{
				spriteName = ((!isUnlocked) ? "btn_stage_rune_off" : "btn_stage_rune_on");
			}
			else if (stageType == EStageType.Monster)
			{
				spriteName = ((!isUnlocked) ? "btn_stage_mon_off" : "btn_stage_mon_on");
			}
			else if (stageType == EStageType.Boss)
			{
				spriteName = ((!isUnlocked) ? "btn_stage_boss_off" : "btn_stage_boss_on");
			}
			else if (stageType == EStageType.Match)
			{
				spriteName = ((!isUnlocked) ? "btn_stage_book_off" : "btn_stage_book_on");
			}
			else
			{
				spriteName = ((!isUnlocked) ? "btn_stage_rune_off" : "btn_stage_rune_on");
			}
			bgImage.spriteName = spriteName;
			bgImage.width = 50;
			bgImage.height = 46;
		}
		// Index is zero-based: index 0 shows 1, and the same number is matched against
		// stage-reward characters below.
		int num = mData.Index + 1;
		nLabel.text = num.ToString();
		if (!isUnlocked)
		{
			star.alpha = 0f;
		}
		nLabel.depth = 5;
		int score = UserDataManager.Instance.maxScore(mData.Index);
		int starCount = mData.GetStarCount(score);
		// A stored score can show stars even on a locked stage; two stars select ui_stage_star_2.
		if (starCount > 0)
		{
			star.alpha = 1f;
			string spriteName2 = "ui_stage_star_" + starCount;
			star.spriteName = spriteName2;
		}
		else
		{
			star.alpha = 0f;
		}
		giftImage.gameObject.SetActive(false);
		objectCharacter.SetActive(false);
		foreach (CharacterData allCharacterDatum in Singleton<CharacterManager>.Instance.AllCharacterData)
		{
			if (allCharacterDatum.CollectionType == CharacterData.ECharacterCollectionType.StageReward && allCharacterDatum.CollectionValue == num && !Singleton<CharacterManager>.Instance.IsCollectedCharacter(allCharacterDatum.Index))
			{
				objectCharacter.SetActive(true);
				break;
			}
		}
		if (!isUnlocked)
		{
			timeSprite.alpha = 0f;
		}
	}

	private void StartAnimationCoroutine()
	{
		// Stopping first keeps only one spin running.
		StopCoroutine("CharacterLabelAnimationCoroutine");
		StartCoroutine("CharacterLabelAnimationCoroutine");
	}

	private void StopAnimationCoroutine()
	{
		StopCoroutine("CharacterLabelAnimationCoroutine");
	}

	private IEnumerator CharacterLabelAnimationCoroutine()
	{
		float speed = 100f;
		float angleY = 0f;
		while (true)
		{
			// Turns at 100 degrees per second, so half a second adds 50 degrees.
			angleY += speed * Time.deltaTime;
			objectCharacter.transform.localRotation = Quaternion.Euler(0f, angleY, 0f);
			yield return null;
		}
	}

	public void setDatas(int _chapter, int _level)
	{
		mData = Singleton<GameDataManager>.Instance.GetMapData(_chapter, _level);
		setDatas(mData);
	}

	protected override void OnClick()
	{
		if (mData.IsUnlocked || (count > 10 && Config.IS_TEST_MODE) || (count > 10 && GameManager.CLEAR_STAGE_WITH_CHEET))
		{
			MapPlateDraggable mapPlateDraggable = UnityEngine.Object.FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
			mapPlateDraggable.SetZoom(true, this);
			SceneSingleton<MapSceneManager>.Instance.SetStage(mData);
		}
		count++;
	}

	public MapData mapData
	{
		get
		{
			return mData;
		}
	}

	private void OnDestroy()
	{
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}
}

using UnityEngine;

public class DailyBonusCell : MonoBehaviour 
{
	
	/// <summary>
	/// Cell 상태
	/// </summary>
	private enum EDailyBonusCellStatus
	{
		Passed,				//지나간 날
		Get,				//받아야 하는 날
		NotYet,				//받지못할 날
	}
	
	/// <summary>
	/// 데일리 보너스 정보
	/// </summary>
	private DailyBonusData dbData;
	
	/// <summary>
	/// 아이템 이미지
	/// </summary>
	public UISprite itemSprite;
	
	/// <summary>
	/// 체크
	/// </summary>
	public UISprite checkSprite;
	
	/// <summary>
	/// 패스한 날 배경
	/// </summary>
	public UISprite passBGSprite;
	
	/// <summary>
	/// 날짜
	/// </summary>
	public UILabel dayLabel;
	
	/// <summary>
	/// 수령 내용
	/// </summary>
	public UILabel nameLabel;
	
	/// <summary>
	/// 받을 수 있는 버튼
	/// </summary>
	public UIButton getButton;
	
	/// <summary>
	/// 특별 배너
	/// </summary>
	public UISprite banner;
	
	/// <summary>
	/// 확대 지수
	/// </summary>
	private float biggerValue;
	
	/// <summary>
	/// 부모 오브젝트
	/// </summary>
	private GameObject parentObject;
	
	/// <summary>
	/// 날짜
	/// </summary>
	private int day;
	
	/// <summary>
	/// 데일리보너스 데이터
	/// </summary>
	public DailyBonusData dailyBonusData { get { return dbData; } }

	/// <summary>
	/// 데일리 보너스 데이터 설정
	/// </summary>
	/// <returns>The daily bonus data.</returns>
	/// <param name="_data">Data.</param>
	/// <param name="_index">Index.</param>
	/// <param name="_currentDayIndex">Current day index.</param>
	/// <param name="_parentObject">Reset This Object</param>
	public DailyBonusCell SetDailyBonusData(DailyBonusData _data, int _index, int _currentDayIndex, GameObject _parentObject, bool _isSpecial)
	{
		getButton.gameObject.SetActive(false);
		dbData = _data;
		// _index is zero-based; the shown day and day are one-based, so index 0 is day 1.
		day = _index + 1;
		
		// Status compares the cell index with today's index: earlier is Passed, equal is Get,
		// later is NotYet.
		EDailyBonusCellStatus cellStatus = EDailyBonusCellStatus.Get;
		if (_index < _currentDayIndex)
		{
			cellStatus = EDailyBonusCellStatus.Passed;
		}
		else if (_index > _currentDayIndex)
		{
			cellStatus = EDailyBonusCellStatus.NotYet;
		}
		
		
		// 일
		string dayFormat = Localization.Get("day##");
		string dayText = dayFormat.Replace("##", (_index+1).ToString());
		dayLabel.text = dayText;
		
		//지나간날은 배경, 체크표시 1.0
		//받아야 할 날은 체크표시 0.0
		//못 받은 날은 둘다 투명
		if (passBGSprite != null)
		{
			// Both marks start transparent so a reused cell does not keep its old state.
			passBGSprite.alpha = 0.0f;
		}
		checkSprite.alpha = 0.0f;
		
		if (cellStatus != EDailyBonusCellStatus.NotYet)
		{
			//지나간 날
			if (cellStatus == EDailyBonusCellStatus.Passed)
			{
				if (passBGSprite != null)
				{
					passBGSprite.alpha = 1.0f;
				}
				checkSprite.alpha = 1.0f;
			}
			else if (cellStatus == EDailyBonusCellStatus.Get)
			{
				// The check for today starts at double size and shrinks back in
				// CheckSpriteAnimation by the same factor.
				biggerValue = 2.0f;
				// 크게 시작
				Vector3 tempScale = checkSprite.transform.localScale * biggerValue;
				checkSprite.transform.localScale = tempScale;
				
				// 애니메이션 시작 잠시후
				Invoke(new System.Action(CheckSpriteAnimation).Method.Name, 0.7f);
			}
			
		}
		
		// 아이템 이름 표시
		if (dbData.Type == EDailyBonusType.Coin)
		{
			string coinString = Localization.Get(dbData.RewardText);
			string tmpString = coinString.Replace("##", dbData.RewardCoinGemToken.ToString());
			// Line breaks in the localized reward text are removed so the name fits one line.
			tmpString = tmpString.Replace("\n", string.Empty);
			nameLabel.text = tmpString;
		}
		else if (dbData.Type == EDailyBonusType.Gem)
		{
			string coinString = Localization.Get(dbData.RewardText);
			string tmpString = coinString.Replace("##", dbData.RewardCoinGemToken.ToString());
			tmpString = tmpString.Replace("\n", string.Empty);
			nameLabel.text = tmpString;
		}
		else if (dbData.Type == EDailyBonusType.Character)
		{
			// 캐릭터 이름
			string coinString = Localization.Get(dbData.RewardText);
			nameLabel.text = coinString;
		}
		else
		{
			ItemMetaData data = GameDataManager.Instance.GetItemData(dbData.RewardItemType);
			if (data != null)
			{
				nameLabel.text = data.Name;
			}
			else
			{
				nameLabel.text = "ERROR";
			}
		}
		
		// 아이템 사진 표시
		itemSprite.spriteName = dbData.SpriteName;
		if(dbData.Type == EDailyBonusType.Character)
		{
			if (banner != null)
			{
				banner.gameObject.SetActive(true);
			}
		}
		else
		{
			// Character rewards keep their set sprite size; other items are resized to their pixel
			// size.
			itemSprite.MakePixelPerfect();
			if (banner != null)
			{
				banner.gameObject.SetActive(false);
			}
		}
		
		parentObject = _parentObject;
		
		if (cellStatus == EDailyBonusCellStatus.Get)
		{
			// Only today's cell is returned, so the caller can find the one to claim; other cells
			// return null.
			return this;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// 체크 애니메이션
	/// </summary>
	private void CheckSpriteAnimation()
	{
		// Divides by biggerValue to return to the scale before enlargement, e.g. 2 back to 1.
		Vector3 tempTo = checkSprite.transform.localScale / biggerValue;
		
		float tweenTime = 0.5f;
		
		// 작게 하는 트윈
		TweenScale tween = TweenScale.Begin(checkSprite.gameObject, tweenTime, tempTo);
		tween.method = UITweener.Method.EaseOut;
		tween.steeperCurves = true; // 이상하게 커브 깨진다.
		
		// 사라지는 트윈
		TweenAlpha tween2 = TweenAlpha.Begin(checkSprite.gameObject, tweenTime, 0.6f, 0.0f);
		tween2.method = tween.method;
		tween2.steeperCurves = tween.steeperCurves;
		tween2.callWhenFinished = new System.Action(checkAnimationEnded).Method.Name;
		tween2.eventReceiver = gameObject;
	}
	
	private void checkAnimationEnded()
	{
		getButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	///	버튼 클릭시
	/// </summary>
	public void getButtonClicked()
	{
		// The parent receives this cell via SendMessage("GetButtonClicked"); the parent must
		// define that method.
		if (parentObject != null)
		{
			// 되돌아감.
			parentObject.SendMessage("GetButtonClicked", this);
			
			if (dbData.Type == EDailyBonusType.Coin)
			{
				
			}
			else if (dbData.Type == EDailyBonusType.Gem)
			{
				
			}
		}
	}
}

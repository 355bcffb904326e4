using UnityEngine;

public class CoinButton : MonoBehaviour 
{
	/// <summary>
	/// 가격 정보
	/// </summary>
	public UILabel priceLabel;

	/// <summary>
	/// 받는 금액 정보
	/// </summary>
	public UILabel amountLabel;

	/// <summary>
	/// 인기 스프라이트
	/// </summary>
	public UISprite spriteHot;

	/// <summary>
	/// 젬 아이콘 스프라이트
	/// </summary>
	public UISprite spriteGem;

	/// <summary>
	/// Set by setCoinData; buyButtonClicked dereferences it, so it must be called before any click.
	/// </summary>
	private ItemCoinData coinData;
	
	private GameObject mMessageReceiver;
	public GameObject messageReceiver { set { mMessageReceiver = value; } }

	private string skuKey;

	void Awake()
	{
	}

	/// <summary>
	/// 아이템 정보 초기화
	/// </summary>
	/// <param name="_data">Data.</param>
	public void setCoinData(ItemCoinData _data)
	{
		priceLabel.text = _data.Price.ToString();
		coinData = _data;

		if (_data.Hot)
		{
			spriteHot.gameObject.SetActive(true);
		}
		else
		{
			spriteHot.gameObject.SetActive(false);
		}

		setCoinString();

		// Icon sprite name comes from the pack's Index plus one, so Index 0 uses "coin_1".
		spriteGem.spriteName = "coin_" + (_data.Index+1).ToString();
		spriteGem.MakePixelPerfect();
	}

	// Use this for initialization
	void Start () 
	{
	}

	/// <summary>
	/// 얼마치 코인인지 세팅합니다.
	/// </summary>
	private void setCoinString()
	{
		if (coinData != null)
		{
			amountLabel.gameObject.SetActive(true);
			amountLabel.text = coinData.Coin.ToString();
		}
	}
	
	/// <summary>
	/// 구매 버튼
	/// </summary>
	private void buyButtonClicked()
	{
		// 젬으로 구매
		if (Utility.IS_CANVAS_VERSION)
		{
			// 젬소모 확인.
			if (UserDataManager.Instance.CanUseMoney(ECurrencyType.Gem, coinData.Price, ELogPlace.Coin))
			{
				LoadingPanel.Show();
				LoadingPanel.Status(Localization.Get("loading"));

				// 아이템 구매 API 요청.
				SceneSingleton<NetworkHandler>.Instance.buyItem(EItemCategory.Other, coinData.PurchaseIndex, false, (result) => { 
					// The loading panel is hidden before checking the result, so it closes on
					// success and on failure.
					LoadingPanel.Hide();
					if (NetworkHandlerCallback.onBuyItem(result))
					{
						// 통신 확인 후 결제.
						if (MoneyAniManager.Instance != null)
						{
							MoneyAniManager.Instance.ShowMoneyAnimation(Vector3.zero, ECurrencyType.Coin, coinData.Coin);
						}

						// 젬 결제 성공사운드
						SoundManager.PlayGemSound();

						// 코인 구매 완료 노트
						SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Coin_Buy_Complete);

						// 업적 처리
						AchievementExManager.Instance.AddValue(AchievementExManager.ACHIV_CATEGORY_COIN, 1);
					}
					else
					{
						// Coin Buy를 실패했을 때의 callback 함수.
						purchaseFailed();
					}
				});
			}
			// 젬이 부족함. 판넬 출력.
			else
			{
				ShowGemPopup();
			}
		}
		else
		{
			// 재화 차감
			if (UserDataManager.Instance.AddMoney(ECurrencyType.Gem, -coinData.Price, ELogPlace.Coin) == true)
			{
				SoundManager.PlayGemSound();

				// 코인 늘림
				if (MoneyAniManager.Instance != null)
				{
					// With the animation manager the coins are added by the animation; without it
					// they are added directly and synced to the server when logged in to Facebook.
					MoneyAniManager.Instance.AddMoneyWithAnimation(Vector3.zero, ECurrencyType.Coin , coinData.Coin, true);
				}
				else
				{
					UserDataManager.Instance.AddMoney(ECurrencyType.Coin, coinData.Coin, ELogPlace.Coin);
					if (FacebookManager.Instance.IsLogin())
					{
						SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id,
						                                                                UserDataManager.Instance.Gem, UserDataManager.Instance.Coin, UserDataManager.Instance.Token, 
						                                                                (t) => { 
							NetworkHandlerCallback.onUpdatePropertyForMobile(t); 
						});
					}
				}

				// 코인 구매 완료 노트
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Coin_Buy_Complete);

				// 업적 처리
				AchievementExManager.Instance.AddValue(AchievementExManager.ACHIV_CATEGORY_COIN, 1);
			}
			else
			{
				ShowGemPopup();
			}
		}
	}
	
	/// <summary>
	/// 젬 상점 팝업 출력
	/// </summary>
	private void ShowGemPopup()
	{
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
	}

	/// <summary>
	/// 구매 실패 처리
	/// </summary>
	public void purchaseFailed()
	{

	}
}

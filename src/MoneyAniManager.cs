/*
 * Animates currency gains: each amount becomes coin, gem or token sprites that scatter from a
 * start point and then fly to the on-screen currency display. AddMoneyWithAnimation can credit the
 * amount at once or let each sprite credit its share on arrival; ShowMoneyAnimation only plays the
 * effect. A sprite's worth travels in its GameObject name. moneyAniCount and moneyMaxAniCount
 * count arrivals, so CoinAnimationEnded runs once per batch, hiding the money sprite and, when
 * logged in outside the canvas version, sending balances to the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MoneyAniManager : TransformBehaviour {
	/// <summary>
	/// Found with FindObjectOfType on first use and cleared in OnDestroy; Instance is null when no
	/// manager is in the scene.
	/// </summary>
	static MoneyAniManager singletonInstance;
	static public MoneyAniManager Instance { get {
			if( singletonInstance == null ) {
				singletonInstance = FindObjectOfType(typeof(MoneyAniManager)) as MoneyAniManager;
				if (singletonInstance == null) return null;
			}
			
			return singletonInstance; 
		} 
	}

	public UISprite moneyUISprite;
	Vector3 moneyUIHidePosition;
	Vector3 moneyUIShowPosition;
	Vector3 coinEffectDestPosition;
	Vector3 gemEffectDestPosition;
	Vector3 moneyEffectDestPositionW;	
	
	public GameObject actualCoinUIObject;
	public GameObject actualGemUIObject;
	Vector3 animationDest;
	
	public UIAtlas atlasForCoin;
	public string coinSrc;

    public UIAtlas atlasForGem;
    public string gemSrc;

    public UIAtlas atlasForToken;
    public string tokenSrc;

	/// <summary>
	/// Tweens whose sprite adds its worth to the player's money on arrival. FirstMoveEnded swaps
	/// the scatter tween for the fly tween, and CoinMoveEnded pays out and removes it.
	/// </summary>
	HashSet<UITweener> saveCoinAfterAnimationHashSet = new HashSet<UITweener>();
	
	
	
    /// <summary>
    /// This Awake hides the base one, so it calls it explicitly. Flying sprites go under
    /// EffectLayer only in scenes whose name contains 'Map'; elsewhere they are children of this
    /// object.
    /// </summary>
    void Awake() {
		base.Awake ();
		CGLog.Normal ( "" + Instance + " START" );
		SetMoneyUIPosition ();
        if( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("Map") == true)
        {
            effectLayer = GameObject.Find("EffectLayer");
        }
	}

	void OnDestroy () {
		singletonInstance = null;
	}
	
	public void ShowAndHideAnimation() {
		StartCoroutine ( ShowAndHideAnimationCoroutine () );
	}

	private void SetMoneyUIPosition () {
		if( moneyUISprite != null && moneyUISprite.gameObject.activeSelf == true ) {
			Vector2 windowSize = Utility.WindowSize;
			// Hidden at half the window width, at the sprite's current height, and shown 95 units
			// further left; coins aim midway between the two. Depth 9999 draws it above the other
			// widgets.
			moneyUIHidePosition = new Vector3 ( windowSize.x * 0.5f, moneyUISprite.transform.localPosition.y, 0f );
			moneyUIShowPosition = moneyUIHidePosition - new Vector3 ( 95f, 0f, 0f );
			
			coinEffectDestPosition = ( moneyUIHidePosition + moneyUIShowPosition ) * 0.5f;
			
			moneyUISprite.transform.localPosition = moneyUIHidePosition;
			moneyUISprite.depth = 9999;
		}
		else if( actualCoinUIObject != null ) {
			// Without the slide-in sprite, the destinations are the world positions of the real
			// coin and gem displays, so both objects must be assigned.
			coinEffectDestPosition = actualCoinUIObject.transform.position;
			gemEffectDestPosition  = actualGemUIObject.transform.position;
	}
	}

	/// <summary>
	/// Values of zero or less return with no sound. When saveMoneyAfterAnimation is true, money is
	/// credited piece by piece as the sprites land, so the balance climbs during the effect.
	/// </summary>
	public void AddMoneyWithAnimation ( Vector3 _start, ECurrencyType _currencyType, int _value, bool saveMoneyAfterAnimation = true ) {
		if( _value <= 0 ) return;

		if (_currencyType == ECurrencyType.Gem) {
			SoundManager.PlayGemSound();
		} else {
			SoundManager.PlayCoinSound();
		}
		
		// Add the number firstly without saving animation
		if (saveMoneyAfterAnimation == false) {
			UserDataManager.Instance.AddMoney (_currencyType, _value);
		}
		
		// The value splits into sprites worth 200, 5 and 1. For example 1234 gives 6 huge (1200),
		// 6 big (30) and 4 tiny (4): 16 sprites whose worth sums to 1234.
		const int HUGE_VALUE_UNIT = 200;
		int _hugeCount = _value / HUGE_VALUE_UNIT;
		
		int _hugeRemainValue = _value - _hugeCount * HUGE_VALUE_UNIT;
		const int BIG_VALUE_UNIT = 5;
		int _bigCount = _hugeRemainValue / BIG_VALUE_UNIT;
		
		int _bigRemainValue = _hugeRemainValue - _bigCount * BIG_VALUE_UNIT;
		
		int _tinyCount = (_bigRemainValue % 1 == 0) ? _bigRemainValue : _bigRemainValue + 1;
		
		// Counters are reset only when no sprites are in flight, so overlapping calls add to one
		// shared count and the end callback fires once, after the last sprite arrives.
		if( moneyAniCount >= moneyMaxAniCount ) {
			moneyAniCount = 0;
			moneyMaxAniCount = 0;
		}
		moneyMaxAniCount += _hugeCount + _bigCount + _tinyCount;
		
		for( int i=0; i<_hugeCount; i++ ) {
			// The six-argument overload uses the unit's enum value, 200 or 5, as each sprite's
			// worth.
			MakeMoneyAnimation( _currencyType, _start, EMoneyEffectUnit.Huge, i, _hugeCount, saveMoneyAfterAnimation );
		}
		for( int i=0; i<_bigCount; i++ ) {
			MakeMoneyAnimation( _currencyType, _start, EMoneyEffectUnit.Big, i + _hugeCount, _bigCount, saveMoneyAfterAnimation );
		}
		for( int i=0; i<_tinyCount; i++ ) {
			int _tinyValue = 1;
			if( i == _tinyCount - 1 && _bigRemainValue % 1 != 0 ) {
				_tinyValue = _bigRemainValue % 1;
			}
			MakeMoneyAnimation( _currencyType, _start, EMoneyEffectUnit.Tiny, _tinyValue, i + _bigCount + _hugeCount, _tinyCount, saveMoneyAfterAnimation );
		}
		
		// 애니메이션이 끝난후 moneyUISprite를 보여줌
		if( moneyUISprite != null && moneyUISprite.gameObject.activeSelf == true ) {
			TweenPosition _tweenPosition = TweenPosition.Begin( moneyUISprite.gameObject, 0.25f, moneyUIShowPosition );
			_tweenPosition.steeperCurves = true;
			_tweenPosition.method = UITweener.Method.EaseIn;
		}
	}
	
	/// <summary>
	/// Same split and flight as AddMoneyWithAnimation, but it never credits money and always plays
	/// the coin sound.
	/// </summary>
	public void ShowMoneyAnimation ( Vector3 _start, ECurrencyType _currencyType, int _value ) {
		if( _value <= 0 ) return;
		SoundManager.PlayCoinSound ();
		
		const int HUGE_VALUE_UNIT = 200;
		int _hugeCount = _value / HUGE_VALUE_UNIT;
		
		int _hugeRemainValue = _value - _hugeCount * HUGE_VALUE_UNIT;
		const int BIG_VALUE_UNIT = 5;
		int _bigCount = _hugeRemainValue / BIG_VALUE_UNIT;
		
		int _bigRemainValue = _hugeRemainValue - _bigCount * BIG_VALUE_UNIT;
		
		int _tinyCount = (_bigRemainValue % 1 == 0) ? _bigRemainValue : _bigRemainValue + 1;
		
		if( moneyAniCount >= moneyMaxAniCount ) {
			moneyAniCount = 0;
			moneyMaxAniCount = 0;
		}
		moneyMaxAniCount += _hugeCount + _bigCount + _tinyCount;
		
		for( int i=0; i<_hugeCount; i++ ) {
			MakeMoneyAnimation( _currencyType, _start, EMoneyEffectUnit.Huge, i, _hugeCount, false );
		}
		for( int i=0; i<_bigCount; i++ ) {
			MakeMoneyAnimation( _currencyType, _start, EMoneyEffectUnit.Big, i + _hugeCount, _bigCount, false );
		}
		for( int i=0; i<_tinyCount; i++ ) {
			int _tinyValue = 1;
			if( i == _tinyCount - 1 && _bigRemainValue % 1 != 0 ) {
				_tinyValue = _bigRemainValue % 1;
			}
			MakeMoneyAnimation( _currencyType, _start, EMoneyEffectUnit.Tiny, _tinyValue, i + _bigCount + _hugeCount, _tinyCount, false );
		}
		
		// 애니메이션이 끝난후 moneyUISprite를 보여줌
		if( moneyUISprite != null && moneyUISprite.gameObject.activeSelf == true ) {
			TweenPosition _tweenPosition = TweenPosition.Begin( moneyUISprite.gameObject, 0.25f, moneyUIShowPosition );
			_tweenPosition.steeperCurves = true;
			_tweenPosition.method = UITweener.Method.EaseIn;
		}
	}
	
	void MakeMoneyAnimation ( ECurrencyType _currencyType, Vector3 _start, EMoneyEffectUnit _unit, int _count, int _maxCount, bool saveCoinAfterAnimation ) {
		MakeMoneyAnimation ( _currencyType, _start, _unit, (int)_unit, _count, _maxCount, saveCoinAfterAnimation );
	}
	
	/// <summary>
	/// Creates one sprite worth _value at world position _startW and starts its scatter tween;
	/// FirstMoveEnded takes over when that tween ends.
	/// </summary>
	void MakeMoneyAnimation ( ECurrencyType _currencyType, Vector3 _startW, EMoneyEffectUnit _unit, int _value, int _count, int _maxCount, bool saveCoinAfterAnimation ) {
		GameObject parent = null;

		if (effectLayer == null) {
			parent = gameObject;
		} else {
			parent = effectLayer;
		}

		UISprite coinSprite;
		if (_currencyType == ECurrencyType.Coin) {
			coinSprite = NGUITools.AddSprite( parent, atlasForCoin, coinSrc, int.MaxValue );
		}
		else if( _currencyType == ECurrencyType.Gem ) {
			coinSprite = NGUITools.AddSprite( parent, atlasForGem, gemSrc, int.MaxValue );
		}
		else if( _currencyType == ECurrencyType.Token ) {
			coinSprite = NGUITools.AddSprite( parent, atlasForToken, tokenSrc, int.MaxValue );
		}
		else {
			coinSprite = NGUITools.AddSprite( parent, atlasForCoin, coinSrc, int.MaxValue );
		}
		// Pixel-perfect size, then scaled by 1.6 for huge, 1.0 for big and 0.8 for tiny, truncated
		// to whole pixels.
		coinSprite.MakePixelPerfect();
		float coinScale = 1f;
		switch( _unit ) {
		case EMoneyEffectUnit.Huge: coinScale = 1.6f; break;
		case EMoneyEffectUnit.Big : coinScale = 1.0f; break;
		case EMoneyEffectUnit.Tiny: coinScale = 0.8f; break;
		}
		coinSprite.width = (int)( coinSprite.width * coinScale );
		coinSprite.height = (int)( coinSprite.height * coinScale );
		// CoinMoveEnded parses this name back into the amount to credit.
		coinSprite.gameObject.name = "" + _value;

		coinSprite.transform.position = _startW;
		coinSprite.depth = 2500;

		moneyEffectDestPositionW = Vector3.zero;
		if (_currencyType == ECurrencyType.Coin) {
			moneyEffectDestPositionW = coinEffectDestPosition;
		} else {
			moneyEffectDestPositionW = gemEffectDestPosition;
		}
		
        // Integer Random.Range gives -10 to 9 on each axis. After normalizing, the sprite drifts 0
        // to 49 units that way over 0.6 to 1.4 seconds, or stays put if both axes drew 0.
        float effectTime = UnityEngine.Random.Range(0.6f, 1.4f);

        Vector3 destinationPosition = coinSprite.transform.localPosition;
        Vector3 addedDirection = Vector3.zero;
        addedDirection.x += UnityEngine.Random.Range(-10, 10);
        addedDirection.y += UnityEngine.Random.Range(-10, 10);
        addedDirection.Normalize();
        destinationPosition += addedDirection * UnityEngine.Random.Range(0, 50);
		
		TweenPosition tweenPosition = TweenPosition.Begin( coinSprite.gameObject, effectTime, destinationPosition);
		tweenPosition.method = UITweener.Method.EaseOut;
		tweenPosition.steeperCurves = true;
		tweenPosition.callWhenFinished = "FirstMoveEnded";
		tweenPosition.eventReceiver = gameObject;

		if (saveCoinAfterAnimation) {
			saveCoinAfterAnimationHashSet.Add (tweenPosition);
		}

		// 이펙트 애니메이션 처리를 위한 용도로 coinSprite의 크기를 1로변경.
		int width = coinSprite.width;
		coinSprite.width = 1;
		int height = coinSprite.height;
		coinSprite.height = 1;
		
		// The sprite grows from 1x1 back to its scaled size over the same time as the scatter.
		TweenSize tweenSize = TweenSize.Begin( coinSprite, effectTime, width, height );
		tweenSize.method = tweenPosition.method;
		tweenSize.steeperCurves = true;
	}

	/// <summary>
	/// Picks the target by sprite name: coins fly to actualCoinUIObject and gems to
	/// actualGemUIObject. The last argument makes the 0.5-second tween work in world space.
	/// </summary>
	void FirstMoveEnded( TweenPosition _move ) {
		UISprite coinSprite = _move.cachedTransform.gameObject.GetComponent<UISprite>();
		if( coinSprite != null ) {

			UnityEngine.Vector3 _destinationW = UnityEngine.Vector3.zero;
			if( coinSprite.spriteName == coinSrc ) {
				_destinationW = actualCoinUIObject.transform.position;
			}
			else if( coinSprite.spriteName == gemSrc ) {
				_destinationW = actualGemUIObject.transform.position;
			}
			else if( coinSprite.spriteName == tokenSrc ) {

			}

			float effectTime = 0.5f;

			TweenPosition tweenPosition = TweenPosition.Begin( coinSprite.gameObject, effectTime, _destinationW, true );
			tweenPosition.method = UITweener.Method.EaseIn;
			tweenPosition.steeperCurves = true;
			tweenPosition.callWhenFinished = "CoinMoveEnded";
			tweenPosition.eventReceiver = gameObject;

			// The payout mark moves to the new tween because CoinMoveEnded receives that tween,
			// not the first.
			if (saveCoinAfterAnimationHashSet.Contains (_move)) {
				saveCoinAfterAnimationHashSet.Remove (_move);
				saveCoinAfterAnimationHashSet.Add (tweenPosition);
			}
		}
	}

	void CoinMoveEnded( TweenPosition _move ) {
		UISprite coinSprite = _move.cachedTransform.gameObject.GetComponent<UISprite>();
		if( coinSprite != null ) {

			if (saveCoinAfterAnimationHashSet.Contains (_move)) {
				saveCoinAfterAnimationHashSet.Remove (_move);

				int _value = 0;
				// The currency comes from the sprite name and defaults to coin when no name
				// matches.
				ECurrencyType _currencyType = ECurrencyType.Coin;

				if( coinSprite.spriteName == coinSrc ) {
					_currencyType = ECurrencyType.Coin;
				}
				else if( coinSprite.spriteName == gemSrc ) {
					_currencyType = ECurrencyType.Gem;
				}
				else if( coinSprite.spriteName == tokenSrc ) {
					_currencyType = ECurrencyType.Token;
				}

				// A name that does not parse, or a value of zero or less, credits nothing.
				if( int.TryParse( coinSprite.gameObject.name, out _value ) ) {
					if( _value > 0 ) {
						UserDataManager.Instance.AddMoney( _currencyType, _value );
					}
				}
			}

            Destroy ( coinSprite.gameObject );
		}

		// The extra increment pushes the count past the maximum, so the ending runs once and the
		// next batch resets the counters.
		moneyAniCount ++;
		if( moneyAniCount == moneyMaxAniCount ) {
			moneyAniCount ++;
			CoinAnimationEnded ();
		}
	}
	
	void CoinAnimationEnded() {
		// moneyUISprite를 다시 숨김.
		if( moneyUISprite != null && moneyUISprite.gameObject.activeSelf == true ) {
			TweenPosition tweenPosition = TweenPosition.Begin( moneyUISprite.gameObject, 0.25f, moneyUIHidePosition );
			tweenPosition.steeperCurves = true;
			tweenPosition.method = UITweener.Method.EaseOut;
		}

		// 캔버스가 아닌 버전에선, ui가 변경될때마다 서버에 요청날림.
		if( FacebookManager.Instance.IsLogin() == true && Utility.IS_CANVAS_VERSION == false ) {
			SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile( FacebookManager.Instance.fb_id,
				UserDataManager.Instance.Gem,
				UserDataManager.Instance.Coin,
				UserDataManager.Instance.Token,
				delegate( NetworkResult t ) { NetworkHandlerCallback.onUpdatePropertyForMobile( t );return; } );
		}
	}
	
	/// <summary>
	/// Slides this object to the local origin over 0.5 s, holds it for 1 s, then slides it back.
	/// Each move is a coroutine started by the name of the base class's moveLocalFunc.
	/// </summary>
	private IEnumerator ShowAndHideAnimationCoroutine() {
		Vector3 _origin = transform.localPosition;
		Vector3 _target = Vector3.zero;
		
		StartCoroutine( this.moveLocalFunc.Method.Name, TransformData<Vector3>.Init( _origin, _target, 0.5f, TransformMethod.EaseIn ) );
		yield return new UnityEngine.WaitForSeconds(0.5f);

		yield return new UnityEngine.WaitForSeconds(1f);

		StartCoroutine( this.moveLocalFunc.Method.Name, TransformData<Vector3>.Init( _target, _origin, 0.5f, TransformMethod.EaseIn ) );
	}


	//- An Animation Effect
	enum EMoneyEffectUnit {
		/// <summary>
		/// Each value is the amount one sprite of that size is worth.
		/// </summary>
		Tiny = 1,
		Big = 5,
		Huge = 200,
	}
	
	int moneyAniCount;
	int moneyMaxAniCount;

	GameObject effectLayer = null;
	
}

/*
 * Plays the game scene's sound effects in response to gameplay notifications. Awake builds a
 * lookup from enum value to clip, using each inspector clip's name, and then registers the
 * observers. Each handler maps an event or block type to an EGameSceneSound and plays it through
 * SoundCanPlay, provided SFX is on in the options and the sound has a clip. The static instance is
 * found lazily and cleared when that object is destroyed. Looping clips are stopped on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameSceneSound : SoundManager
{
	/// <summary>
	/// Lazily filled by Instance and cleared only by the object it points to.
	/// </summary>
	private static GameSceneSound __instance;

	//      advanced dictionary
	private Dictionary<EGameSceneSound, SFXClip> sfxClipDict;

	//      UI에서 설정
	public AudioClip[] bgmList;

	[HideInInspector]
	public List<SFXClip> clipList;

	private int sfxCount;

	public static GameSceneSound Instance
	{
		get
		{
			if (__instance == null)
			{
				__instance = FindObjectOfType<GameSceneSound>();
			}
			return __instance;
		}
	}

	protected void Awake()
	{
		if (this.sfxClipDict == null)
		{
			this.sfxClipDict = new Dictionary<EGameSceneSound, SFXClip>();
			for (int i = 0; i < this.clipList.Count; i++)
			{
				// Each clip's name has to match an EGameSceneSound member exactly. Enum.Parse
				// throws on any other name, and Dictionary.Add throws if two clips share a name.
				EGameSceneSound key = (EGameSceneSound)((int)System.Enum.Parse(typeof(EGameSceneSound), this.clipList[i].name));
				this.sfxClipDict.Add(key, this.clipList[i]);
			}
		}
		this.Init();
	}

	public virtual void OnDestroy()
	{
		// Stops every looping clip so none keeps playing after the scene object is gone.
		foreach (SFXClip current in this.sfxClipDict.Values)
		{
			if (current.loop)
			{
				this.StopLoopSFX(current.clip);
			}
		}
		if (__instance != null && __instance == this)
		{
			UnityEngine.Object.Destroy(__instance);
			__instance = null;
		}
	}

	private void Init()
	{
		NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
		if (instance != null)
		{
			instance.AddObserver(On_BlockManager_Block_Created_With_Merge, Message.BlockManager_Block_Created_With_Merge);
			instance.AddObserver(On_ComboManager_Combo, Message.ComboManager_Combo);
			instance.AddObserver(On_Switch_Tile, Message.Switch_Tile);
			instance.AddObserver(On_BlockContainer_Arrive, Message.BlockContainer_Arrive);
			instance.AddObserver(On_Block_Damaged, Message.Block_Damaged);
			instance.AddObserver(On_ExplositionActor_ExplosionStart, Message.ExplosionActor_ExplosionStart);
			instance.AddObserver(On_GameScene_Initialize_Finish, Message.GameScene_Initialize_Finish);
			instance.AddObserver(On_UIBlockThrowEffect_Move_Lift, Message.UIBlockThrowEffect_Move_Lift);
			instance.AddObserver(On_UIBlockCollectEffect_Move_End, Message.UIBlockCollectEffect_Move_End);
			instance.AddObserver(On_UIBlockThrowEffect_Move_End, Message.UIBlockThrowEffect_Move_End);
		}
	}

	private bool IsAllowedMultipleSFX()
	{
		if (base.playingClipHashSet.Count < 2)
		{
			return true;
		}
		return true;
	}

	/// <summary>
	/// Returns without playing when SFX is off or the sound has no clip.
	/// </summary>
	public void PlaySound(EGameSceneSound sound)
	{
		if (!OptionManager.Instance.SFX)
		{
			return;
		}
		if (!IsAllowedMultipleSFX())
		{
			return;
		}
		if (!this.sfxClipDict.ContainsKey(sound))
		{
			return;
		}

		SoundCanPlay(this.sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
	}

	/// <summary>
	/// The delayed version checks the options only after the wait, so turning SFX off during the
	/// delay stops the sound.
	/// </summary>
	public void PlaySound(EGameSceneSound sound, float delay)
	{
		StartCoroutine(DelayPlaySoundCoroutine(sound, delay));
	}

	public void PlaySound(EGameSceneSound sound, bool loop)
	{
		if (!OptionManager.Instance.SFX)
		{
			return;
		}
		if (!this.sfxClipDict.ContainsKey(sound))
		{
			return;
		}
		SoundCanPlay(this.sfxClipDict[sound].clip, sfxClipDict[sound].volume, loop);
	}

	public void StopSound(EGameSceneSound sound)
	{
		// Stops even with SFX off, so a loop started before SFX was turned off ends.
		if (!this.sfxClipDict.ContainsKey(sound))
		{
			return;
		}
		StopLoopSFX(this.sfxClipDict[sound].clip);
	}

	/// <summary>
	/// The combo count is capped at 8 and used directly as the enum value. For example, a combo of
	/// 11 becomes 8 and plays the member whose value is 8, while a combo of 3 plays the member with
	/// value 3.
	/// </summary>
	public void playBlockMatchSound(int _phaseCount)
	{
		if (!OptionManager.Instance.SFX)
		{
			return;
		}
		int num = _phaseCount;
		int num2 = 8;
		if (num > num2)
		{
			num = num2;
		}
		EGameSceneSound key = (EGameSceneSound)(1 + num - 1);
		if (!this.sfxClipDict.ContainsKey(key))
		{
			return;
		}
		SoundCanPlay(this.sfxClipDict[key].clip, sfxClipDict[key].volume, false);
	}

	private void On_BlockManager_Block_Created_With_Merge(Notification notification)
	{
		// Only the block entry decides the sound. The tile, decay count and merge data entries are
		// read but not used.
		Block block = (Block)notification.userInfo["block"];
		Tile tile = (Tile)notification.userInfo["tile"];
		int num = (int)notification.userInfo["decayDataCount"];
		MergeData mergeData = (MergeData)notification.userInfo["mergeData"];
		if (block is CarpetBlock || block is BombBlock)
		{
			this.PlaySound(EGameSceneSound.CreateBomb);
		}
		else if (block is HomingBombBlock)
		{
			this.PlaySound(EGameSceneSound.CreateHomingBomb);
		}
		else if (block is EggBlock)
		{
			// Egg blocks other than the two- and three-egg kinds play nothing.
			if (block is EggTwoBlock)
			{
				this.PlaySound(EGameSceneSound.Merge_Egg);
			}
			else if (block is EggThreeBlock)
			{
				this.PlaySound(EGameSceneSound.Merge_Bird);
			}
		}
	}

	private void On_ComboManager_Combo(Notification notification)
	{
		int num = (int)notification.userInfo["combo"];
		this.playBlockMatchSound(num);
	}

	private void On_Switch_Tile(Notification notification)
	{
		this.PlaySound(EGameSceneSound.BlockTouch);
	}

	private void On_BlockContainer_Arrive(Notification notification)
	{
		this.PlaySound(EGameSceneSound.BlockDrop);
	}

	private void On_Block_Damaged(Notification notification)
	{
		Block block = (Block)notification.userInfo["block"];
		if (block is RockBlock)
		{
			PlaySound(EGameSceneSound.ObstacleStone);
		}
		else if (block is TrapBlock || block is BarrelBlock)
		{
			PlaySound(EGameSceneSound.ObstacleWeb);
		}
		else if (block is BushBlock)
		{
			PlaySound(EGameSceneSound.ObstacleBush);
		}
		else if (block is FlowerAdvBlock)
		{
			PlaySound(EGameSceneSound.ObstacleFlower);
		}
		else if (block is MirrorBlock)
		{
			PlaySound(EGameSceneSound.ObstacleMirror);
		}
		else if (block is DwarfBlock)
		{
			// Dwarf damage makes a sound only when it frees the dwarf, meaning HP has dropped to
			// zero or below.
			if (block.HP <= 0)
			{
				PlaySound(EGameSceneSound.FreeDwarf);
			}
		}
		else if (block is BalloonBlock)
		{
			PlaySound(EGameSceneSound.ObstacleBalloon);
		}
		else if (block is BirdBlock)
		{
			// The bird hit plays 0.2 seconds late through the delayed coroutine.
			PlaySound(EGameSceneSound.ObstacleBirdHit, 0.2f);
		}
	}

	private void On_UIBlockThrowEffect_Move_Lift(Notification notification)
	{
	}

	private void On_UIBlockCollectEffect_Move_End(Notification notification)
	{
		string text = (string)notification.userInfo["type"];
		GameObject gameObject = (GameObject)notification.userInfo["target"];
		// Only the "enemy" collect type plays a sound; other types are silent.
		if (text == "enemy")
		{
			PlaySound(EGameSceneSound.BossAttacked);
		}
	}

	private void On_UIBlockThrowEffect_Move_End(Notification notification)
	{
		string text = (string)notification.userInfo["type"];
		if (text == "wickedParty")
		{
			PlaySound(EGameSceneSound.WickedParty_Arrive_Carpet);
		}
	}

	private void On_ExplositionActor_ExplosionStart(Notification notification)
	{
		ExplosionActor explosionActor = (ExplosionActor)notification.userInfo["explosionActor"];
		ExplosiveBlock explosiveBlock = explosionActor.explosiveBlock;
		// An actor with no explosive block plays nothing. Bomb types that are not listed fall
		// through to the generic shot alone.
		if (explosiveBlock != null)
		{
			if (explosiveBlock is M5BombBlock || explosiveBlock is MatchClearCarpetBlock)
			{
				PlaySound(EGameSceneSound.M5Shoot);
			}
			else if (explosiveBlock is M4BombBlock || explosiveBlock is VerticalBombBlock || explosiveBlock is HorizontalBombBlock)
			{
				PlaySound(EGameSceneSound.ExplosiveShoot);
				PlaySound(EGameSceneSound.M4Shoot);
			}
			else if (explosiveBlock is M6BombBlock || explosiveBlock is DiagonalBombBlock || explosiveBlock is AllSidesBombBlock)
			{
				PlaySound(EGameSceneSound.ExplosiveShoot);
				PlaySound(EGameSceneSound.M6Shoot_1st);
			}
			else
			{
				PlaySound(EGameSceneSound.ExplosiveShoot);
			}
		}
	}

	/// <summary>
	/// Switches the background music to the normal game track once the scene has finished
	/// initializing, if the BGM manager exists.
	/// </summary>
	public void On_GameScene_Initialize_Finish(Notification notification)
	{
		if (BgmSoundManager.Instance != null)
		{
			BgmSoundManager.Instance.ChangeBGM(BgmSoundManager.EBgm.NormalGame);
		}
	}

	private IEnumerator DelayPlaySoundCoroutine(object obj)
	{
		Dictionary<string, object> dict = (Dictionary<string, object>)obj;
		EGameSceneSound sound = (EGameSceneSound)dict["sound"];
		float delay = (float)dict["delay"];
		yield return new WaitForSeconds(delay);

		if (!OptionManager.Instance.SFX)
		{
			yield break;
		}
		if (!IsAllowedMultipleSFX())
		{
			yield break;
		}
		if (!this.sfxClipDict.ContainsKey(sound))
		{
			yield break;
		}

		SoundCanPlay(this.sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
	}

	/// <summary>
	/// Waits first, then runs the same checks as the immediate play so the state at play time
	/// decides the outcome.
	/// </summary>
	private IEnumerator DelayPlaySoundCoroutine(EGameSceneSound sound, float delay)
	{
		yield return new WaitForSeconds(delay);

		if (!OptionManager.Instance.SFX)
		{
			yield break;
		}
		if (!IsAllowedMultipleSFX())
		{
			yield break;
		}
		if (!this.sfxClipDict.ContainsKey(sound))
		{
			yield break;
		}

		SoundCanPlay(this.sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
	}
}

/*
 * Runs the bomb-aiming and explosion flow for one scene by reacting to NotificationCenter messages
 * registered in Awake. Aim start dims the board and builds the aiming brush, each aim change
 * recomputes the chained blast area and broadcasts it, and aim end or cancel restores the board;
 * end also launches an explosion or decay actor. Actors come from GameObjectPool and are tracked
 * in two lists, and when a list empties an end notification is sent. Other handlers start actors
 * for hit, homing and leftover bombs. The handlers share touchTile, currentAimingTile,
 * totalExplosiveTileList and hasDecayBlock, so aim start must come before change, end or cancel.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AimingManager : SceneSingleton<AimingManager>
{
	#region Variables
	/// <summary>
	/// Prefabs that CreateExplosionActor and CreateDecayActor clone through GameObjectPool.
	/// </summary>
	public ExplosionActor explosionActorPrefab;
	public DecayActor decayActorPrefab;
	/// <summary>
	/// Chained blast area from the latest aim change or leftover explosion; each user clears it
	/// before refilling, and the aim-change handler re-dims its old tiles first.
	/// </summary>
	public List<Tile> totalExplosiveTileList = new List<Tile>();
	/// <summary>
	/// Running explosion actors; when the finish handler empties this list it sends
	/// AimingManager_ExplosionEnd.
	/// </summary>
	public List<ExplosionActor> explosionActorList = new List<ExplosionActor>();
	/// <summary>
	/// Running decay actors; when the list empties, AimingManager_Decay_End is sent.
	/// </summary>
	public List<DecayActor> decayActorList = new List<DecayActor>();
	/// <summary>
	/// Colour indices 0..colorCount-1 in shuffled order; GetM5RandomColor walks them in a cycle.
	/// </summary>
	public List<int> m5RandomColorList = new List<int>();
	/// <summary>
	/// Set through ref while an area is computed, when any tile in the area holds a DecayBlock.
	/// </summary>
	public bool hasDecayBlock;
	public Tile touchTile;
	/// <summary>
	/// Receives the previous currentAimingTile at the start of each aim change.
	/// </summary>
	public Tile lastAimingTile;
	public Tile currentAimingTile;
	public HashSet<Tile> aimingAreaTileHashSet;
	/// <summary>
	/// Cursor into m5RandomColorList; it wraps to 0 and is reset on every aim change.
	/// </summary>
	public int m5ColorCount;
	/// <summary>
	/// Set when an assembly notification is posted and cleared when the game state returns to
	/// Input.
	/// </summary>
	public bool isAssemblyBombBlock;
	#endregion

	#region MonoBehaviour Messages
	/// <summary>
	/// Registers every handler, so nothing in this class reacts until Awake has run.
	/// </summary>
	void Awake()
	{
		NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
		nc.AddObserver(On_GameManager_BombBlockAiming_Start, Message.GameManager_BombBlockAiming_Start, null);
		nc.AddObserver(On_GameManager_BombBlockAiming_Change, Message.GameManager_BombBlockAiming_Change, null);
		nc.AddObserver(On_GameManager_BombBlockAiming_End, Message.GameManager_BombBlockAiming_End, null);
		nc.AddObserver(OnGameManagerBonbBlockAimingCancel, Message.GameManager_BombBlockAiming_Cancel, null);
		nc.AddObserver(On_GameManager_State_Changed, Message.GameManager_State_Changed, null);

		nc.AddObserver(OnExplosionActorExplosionStart, Message.ExplosionActor_ExplosionStart, null);
		nc.AddObserver(On_ExplosionActor_ExplosionFinish, Message.ExplosionActor_ExplostionFinish, null);
		nc.AddObserver(On_BlockContainer_Hit_ExplositionBlock, Message.BlockContainer_Hit_ExplosiveBlock, null);

		// High Priority
		nc.AddObserver(On_MatchMaker_HasMatching_PlayRemainExplosion, Message.MatchMaker_HasMatching, null, 4000);
		// Both MatchMaker_HasMatching handlers pass an extra value that the code marks as
		// priority: 4000 for leftover explosions and 1100 for decay.
		nc.AddObserver(On_MatchMaker_HasMatching_PlayDecay, Message.MatchMaker_HasMatching, null, 1100);

		nc.AddObserver(OnDecayActorDecayStart, Message.DecayActor_Decay_Start, null);
		nc.AddObserver(OnDecayActorDecayFinish, Message.DecayActor_Decay_Finish, null);

		nc.AddObserver(On_HomingBombBlock_SelfExplosion, Message.HomingBombBlock_SelfExplosion, null);
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Fills the pool with 0..colorCount-1, then moves each slot in turn to a random index. Example
	/// with colorCount 3 and rand 2 at i=0: [0,1,2] becomes [1,2] after RemoveAt, and Insert at 2
	/// appends, giving [1,2,0]. A colorCount of zero leaves the pool empty.
	/// </summary>
	void CreateM5RandomColorPool()
	{
		var colorCount = SceneSingleton<GameManager>.Instance.rawMapData.colorCount;

		m5RandomColorList.Clear();
		// add object
		for (int i = 0; i < colorCount; i++)
		{
			m5RandomColorList.Add(i);
		}
		// mixing
		for (int i = 0; i < m5RandomColorList.Count; i++)
		{
			// Range is max-exclusive, so rand is at most colorCount-1, which equals the list
			// length after RemoveAt; Insert then appends at the end and never goes out of range.
			int rand = UnityEngine.Random.Range(0, colorCount);
			int temp = m5RandomColorList[i];
			m5RandomColorList.RemoveAt(i);
			m5RandomColorList.Insert(rand, temp);
		}
	}

	/// <summary>
	/// Builds the pool only if it is empty, then returns the entry at the cursor and advances it.
	/// Example: with pool [2,0,1], three calls return 2, 0 and 1, and the cursor wraps back to 0.
	/// </summary>
	public int GetM5RandomColor()
	{
		if (m5RandomColorList.Count == 0)
		{
			CreateM5RandomColorPool();
		}

		int result = m5RandomColorList[m5ColorCount];
		m5ColorCount++;
		if (m5ColorCount >= m5RandomColorList.Count)
		{
			m5ColorCount = 0;
		}
		return result;
	}

	/// <summary>
	/// Recursively collects every tile reached by explosiveBlock and by any bombs or items it sets
	/// off. A tile counts when it holds a settled block, is not swamp, has a kinematic container,
	/// is not touchTile and is not already listed. It is added before any recursion, so a bomb
	/// whose blast reaches back to an earlier tile stops there instead of looping. Positions with
	/// no entry in tileDict are skipped.
	/// </summary>
	void GetComplexExplosiveArea(ref List<Tile> complexExplosiveArea, ref bool hasDecayBlock,
		Dictionary<Vector2, Tile> tileDict, ExplosiveBlock explosiveBlock, Tile explosiveTile, Tile originTile)
	{
		var testExplosiveArea = new List<Tile>();
		var explosionArea = explosiveBlock.GetExplosiveArea(explosiveTile, originTile);
		var tempHasDecayBlock = false;
		// 예 - 관통폭탄이 EventBlock의 아이템을 건지면 연쇄폭발이 일어나야함
		// 단 DirectionExplosiveBlock의 경우 케이블 범위로 스퀘어박스 범위를 덮어 씌운다(케이블 뱀홀 예외처리)
		var coilEffectArea = GetCoilEffectArea2(explosionArea, explosiveBlock, explosiveTile);
		for (int i = 0; i < coilEffectArea.Count; i++)
		{
			var position = coilEffectArea[i];
			if (tileDict.ContainsKey(position))
			{
				var tile = tileDict[position];
				testExplosiveArea.Add(tile);

				// check chain explosion
				if (tile.IsBlockStay && !tile.IsSwamp && tile.HasKinematicBlockContainer)
				{
					if (!complexExplosiveArea.Contains(tile) && tile != touchTile)
					{
						complexExplosiveArea.Add(tile);

						// Despite the name, this holds whatever block sits on the tile, which may
						// not be explosive.
						var explosiveBlockInTile = tile.Block;
						// Excluding originTile keeps a bomb from re-triggering itself. Each
						// chained bomb recurses with its own tile as both centre and origin.
						if (explosiveBlockInTile != null && explosiveBlockInTile.IsExplosive && tile != originTile)
						{
							// 폭탄 연쇄폭발 시키기
							GetComplexExplosiveArea(ref complexExplosiveArea, ref hasDecayBlock, tileDict, explosiveBlockInTile as ExplosiveBlock, tile, tile);
						}

						// 타일 블럭에 썩은블럭이 있는지 확인
						if (explosiveBlockInTile as DecayBlock != null)
						{
							// The flag is passed by ref down the whole recursion, so a decay block
							// anywhere in the chain marks the combined result.
							hasDecayBlock = true;
							tempHasDecayBlock = true;
						}

						// 폭발할 타일 블럭위에 아이템이 있을 경우
						if (explosiveBlockInTile != null && explosiveBlockInTile.UnderneathBlock == null)
						{
							if (tile.HasNonKinematicBlockContainer)
							{
								var item = tile.NonKinematicBlock;
								if (item != null && item.IsExplosive && tile != originTile)
								{
									// 아이템 폭발
									GetComplexExplosiveArea(ref complexExplosiveArea, ref hasDecayBlock, tileDict, item as ExplosiveBlock, tile, tile);
								}
								if (item as DecayBlock != null)
								{
									hasDecayBlock = true;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// One level only, with no chaining: non-swamp tiles in the trimmed area are appended in area
	/// order. Decay blocks are detected on every mapped tile, swamp tiles included.
	/// </summary>
	void GetExplosionArea(ref List<Tile> explosionTileList, ref bool hasDecayBlock, ExplosiveBlock explosiveBlock, Tile tile, Tile originTile)
	{
		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		var explosionArea = explosiveBlock.GetExplosiveArea(tile, originTile);
		// 예 - 관통폭탄이 EventBlock의 아이템을 건지면 연쇄폭발이 일어나야함
		// 단 DirectionExplosiveBlock의 경우 케이블 범위로 스퀘어박스 범위를 덮어 씌운다(케이블 뱀홀 예외처리)
		var coilEffectArea = GetCoilEffectArea2(explosionArea, explosiveBlock, tile);
		for (int i = 0; i < coilEffectArea.Count; i++)
		{
			var position = coilEffectArea[i];
			if (tileDict.ContainsKey(position))
			{
				var tile2 = tileDict[position];
				if (!tile2.IsSwamp) // gray tile
				{
					explosionTileList.Add(tile2);
				}

				// 썩은블럭이 있는지 확인
				var block = tile2.Block;
				if (block != null)
				{
					if (block as DecayBlock != null)
					{
						hasDecayBlock = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Requires the block on originTile to be an ExplosiveBlock; any other block gives a null
	/// explosiveBlock.
	/// </summary>
	ExplosionActor CreateExplosionActor(Tile originTile, Tile aimingTile)
	{
		var explosiveBlock = originTile.Block as ExplosiveBlock;
		var actor = CreateExplosionActor(originTile, aimingTile, explosiveBlock);
		return actor;
	}

	/// <summary>
	/// Builds the same non-swamp tile list as GetExplosionArea but skips the decay check, then
	/// hands the list to a tracked pooled actor.
	/// </summary>
	ExplosionActor CreateExplosionActor(Tile originTile, Tile aimingTile, ExplosiveBlock explosiveBlock)
	{
		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		var explosionArea = explosiveBlock.GetExplosiveArea(aimingTile, originTile);
		// 예 - 관통폭탄이 EventBlock의 아이템을 건지면 연쇄폭발이 일어나야함
		// 단 DirectionExplosiveBlock의 경우 케이블 범위로 스퀘어박스 범위를 덮어 씌운다(케이블 뱀홀 예외처리)
		var tileList = new List<Tile>();
		var coilEffectArea = GetCoilEffectArea2(explosionArea, explosiveBlock, aimingTile);
		for (int i = 0; i < coilEffectArea.Count; i++)
		{
			var position = coilEffectArea[i];
			if (tileDict.ContainsKey(position))
			{
				var tile = tileDict[position];
				if (!tile.IsSwamp)
				{
					tileList.Add(tile);
				}
			}
		}

		var actor = CreateExplosionActor();
		actor.Set(originTile, aimingTile, explosiveBlock, tileList);
		return actor;
	}

	/// <summary>
	/// Adding the actor to explosionActorList is what lets the finish handler match it and detect
	/// when all explosions are done.
	/// </summary>
	ExplosionActor CreateExplosionActor()
	{
		var actor = GameObjectPool.Instantiate<ExplosionActor>(this.explosionActorPrefab.gameObject);
		explosionActorList.Add(actor);
		return actor;
	}

	/// <summary>
	/// Uses GetExplosionArea for the tile list and drops the decay flag it computes.
	/// </summary>
	DecayActor CreateDecayActor(Tile originTile, Tile aimingTile)
	{
		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		var explosiveBlock = originTile.Block as ExplosiveBlock;
		var hasDecayBlock = false;
		var explosionTileList = new List<Tile>();
		GetExplosionArea(ref explosionTileList, ref hasDecayBlock, explosiveBlock, aimingTile, originTile);
		var actor = CreateDecayActor();
		actor.Set(originTile, aimingTile, explosiveBlock, explosionTileList);
		return actor;
	}

	DecayActor CreateDecayActor()
	{
		var actor = GameObjectPool.Instantiate<DecayActor>(this.decayActorPrefab.gameObject);
		decayActorList.Add(actor);
		return actor;
	}

	/// <summary>
	/// Picks the actor type from whether the blast area holds a DecayBlock, then plays it. The
	/// return type is object, so callers test the actual type; the aim-end handler announces only
	/// ExplosionActor results.
	/// </summary>
	object PlayActor(ExplosiveBlock explosiveBlock, Tile targetTile, Tile originTile)
	{
		var explosionTileList = new List<Tile>();
		var hasDecayBlock = false;

		// get explosion area
		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		GetExplosionArea(ref explosionTileList, ref hasDecayBlock, explosiveBlock, targetTile, originTile);

		if (hasDecayBlock == false)
		{
			var actor = CreateExplosionActor();
			actor.Set(originTile, targetTile, explosiveBlock, explosionTileList);
			actor.Play();
			return actor;
		}
		else
		{
			var actor = CreateDecayActor();
			actor.Set(originTile, targetTile, explosiveBlock, explosionTileList);
			actor.Play();
			return actor;
		}
	}

	/// <summary>
	/// Non-direction bombs get the input list itself back. Direction bombs get a copy in which, for
	/// each blocking tile in the area, up to 10 coordinates past the blocker along the sign of its
	/// offset from targetTile are removed; the blocker tile itself stays. Example: target (0,0) and
	/// blocker (2,0) give direction (1,0), which removes (3,0) through (12,0).
	/// </summary>
	List<Vector2> GetCoilEffectArea2(List<Vector2> explosionArea, ExplosiveBlock explosiveBlock, Tile targetTile)
	{
		if (!explosiveBlock.IsDirectionExplosiove) return explosionArea;

		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		var resultExplosionArea = new List<Vector2>(explosionArea);

		var blockedBlocks = new List<Tile>();
		for (int i = 0; i < explosionArea.Count; i++)
		{
			var tileCoord = explosionArea[i];
			if (tileDict.ContainsKey(tileCoord))
			{
				var tile = tileDict[tileCoord];
				var block = tile.Block;
				if (block != null)
				{
					var blockIsBlockedExplosion = block.IsBlockedExplosion;
					if (blockIsBlockedExplosion)
					{
						blockedBlocks.Add(tile);
					}
				}
			}
		}

		// blocked
		for (int i = 0; i < blockedBlocks.Count; i++)
		{
			var direction = Vector2.zero;
			var tile = blockedBlocks[i];

			// x
			direction = tile.coords - targetTile.coords;
			if (direction.x != 0)
			{
				direction.x = direction.x / Mathf.Abs(direction.x);
			}
			//y
			if (direction.y != 0)
			{
				direction.y = direction.y / Mathf.Abs(direction.y);
			}

			var tileCoord = tile.coords;
			for (int j = 0; j < 10; j++)
			{
				tileCoord.x += direction.x;
				tileCoord.y += direction.y;
				if (resultExplosionArea.Contains(tileCoord))
				{
					resultExplosionArea.Remove(tileCoord);
				}
			}
		}
		return resultExplosionArea;
	}

	/// <summary>
	/// Combination weight of a bomb. Direction bombs are checked first and weigh their direction
	/// count; M5, Check and Clear bombs weigh 6, 10 and 12; all others weigh 0.
	/// </summary>
	int GetBlockLevel(BombBlock bombBlock)
	{
		if (bombBlock.IsDirectionExplosiove)
		{
			return bombBlock.ExplosiveDirection.Length;
		}
		if (bombBlock as M5BombBlock != null)
		{
			return 6;
		}
		if (bombBlock as CheckBombBlock != null)
		{
			return 10;
		}
		if (bombBlock as ClearBombBlock != null)
		{
			return 12;
		}
		return 0;
	}

	/// <summary>
	/// Maps a pair of bombs to the full type name of the combined bomb, or to an empty string.
	/// Pairs that include a name containing "Clear" or a bomb of level 0 are rejected. Otherwise
	/// the levels are summed: 4 gives Cross, 6 gives SixVertical or SixHorizontal depending on the
	/// stripped names (Vertical is checked first), 8 gives AllSides, and 10 or more gives Check.
	/// Example: two level-2 bombs sum to 4 and give CrossBombBlock. Odd sums, or 6 with neither
	/// word in the names, give empty.
	/// </summary>
	string GetBombBlockAssemblyName(BombBlock touchBlock, BombBlock aimingBlock)
	{
		var assemblyName = string.Format("{0}{1}", touchBlock.name, aimingBlock.name);
		assemblyName = assemblyName.Replace("BombBlock", string.Empty);
		assemblyName = assemblyName.Replace("BombBlock", string.Empty);

		int touchLevel = GetBlockLevel(touchBlock);
		int aimingLevel = GetBlockLevel(aimingBlock);

		int assemblyLevel = touchLevel + aimingLevel;
		// 클리어블럭은 조합폭탄을 만들지 못 한다
		if (touchBlock.name.Contains("Clear") || aimingBlock.name.Contains("Clear"))
		{
			return string.Empty;
		}

		if (touchLevel == 0 || aimingLevel == 0)
		{
			return string.Empty;
		}

		// 수평+수직=십자
		if (assemblyLevel == 4)
		{
			return typeof(CrossBombBlock).ToString();
		}
		else if (assemblyLevel == 6)
		{
			if (assemblyName.Contains("Vertical"))
			{
				return typeof(SixVerticalBombBlock).ToString();
			}
			else if (assemblyName.Contains("Horizontal"))
			{
				return typeof(SixHorizontalBombBlock).ToString();
			}
		}
		else if (assemblyLevel == 8)
		{
			return typeof(AllSidesBombBlock).ToString();
		}
		else if (assemblyLevel >= 10)
		{
			return typeof(CheckBombBlock).ToString();
		}
		return string.Empty;
	}
	#endregion

	#region Notification Handler
	/// <summary>
	/// Records the touched tile and calls PlayAlphaAnimation(0.4f, 0.1f) on every other settled
	/// block. A failure on one tile is caught so the loop continues. It then reshuffles the M5
	/// colours and builds the aiming brush around the touch tile.
	/// </summary>
	void On_GameManager_BombBlockAiming_Start(Notification notification)
	{
		this.touchTile = (Tile)notification.userInfo["touchTile"];
		this.aimingAreaTileHashSet = (HashSet<Tile>)notification.userInfo["aimingAreaTileHashSet"];

		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		foreach (var pair in tileDict)
		{
			var tile = pair.Value;
			if (tile.HasKinematicBlockContainer && tile.IsBlockStay && tile != touchTile)
			{
				// 터치타일은 제외
				try
				{
					var explosiveBlockInTile = tile.Block;
					if (explosiveBlockInTile != null)
					{
						explosiveBlockInTile.blockContainer.PlayAlphaAnimation(0.4f, 0.1f);
					}
				}
				catch (System.Exception)
				{

				}
			}
		}

		CreateM5RandomColorPool();
		SceneSingleton<TileManager>.Instance.CreateAimingAreaTile(this.touchTile);
	}

	/// <summary>
	/// Recomputes the chained blast of the touched bomb centred on the new aiming tile and
	/// broadcasts it together with the monster blocks inside it. No area is computed while the aim
	/// rests on the touch tile itself, and the broadcast list is then empty.
	/// </summary>
	void On_GameManager_BombBlockAiming_Change(Notification notification)
	{
		m5ColorCount = 0;
		this.lastAimingTile = currentAimingTile;

		this.touchTile = (Tile)notification.userInfo["touchTile"];
		this.currentAimingTile = (Tile)notification.userInfo["aimingTile"];
		this.aimingAreaTileHashSet = (HashSet<Tile>)notification.userInfo["aimingAreaTileHashSet"];

		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		List<Tile> explosionArea = new List<Tile>();

		// 폭발 예상 범위 표시
		var touchBlock = touchTile.Block as ExplosiveBlock;
		var monsterBlockHashSet = new HashSet<Block>();

		// 이전 폭발범위 색상 원상복귀
		for (int i = 0; i < totalExplosiveTileList.Count; i++)
		{
			var tile = totalExplosiveTileList[i];
			var block = tile.Block;
			if (block != null)
			{
				block.blockContainer.PlayAlphaAnimation(0.4f, 0.1f);
			}
		}
		// 폭발범위 초기화
		totalExplosiveTileList.Clear();

		hasDecayBlock = false;
		var aimingBlock = currentAimingTile.Block;
		var assemblyBombBlockName = string.Empty;
		// 모루블럭 터치블럭, 에임블럭 분류
		if (currentAimingTile != touchTile && assemblyBombBlockName == string.Empty)
		{
			GetComplexExplosiveArea(ref totalExplosiveTileList, ref hasDecayBlock, tileDict, touchBlock, currentAimingTile, touchTile);
		}

		for (int i = 0; i < totalExplosiveTileList.Count; i++)
		{
			var tile = totalExplosiveTileList[i];
			if (tile.Block as MonsterBlock != null)
			{
				monsterBlockHashSet.Add(tile.Block);
			}
		}

		var userInfo = new Dictionary<string, object>();
		// This is the field itself, not a copy, so receivers holding it see it cleared at the next
		// aim change or leftover explosion.
		userInfo.Add("totalExplosiveTileList", totalExplosiveTileList);
		userInfo.Add("monsterBlockHashSet", monsterBlockHashSet);
		userInfo.Add("touchBlock", touchBlock);
		userInfo.Add("aimingBlock", aimingBlock);
		userInfo.Add("assemblyBombBlockName", assemblyBombBlockName);

		// 조준 중 폭발예상 위치(브러쉬), 폭발예상 블럭들(몬스터, 3개이상 매치들), 모루폭탄 매칭명 등을 보낸다
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AimingManager_TotalExplosiveArea, userInfo);
	}

	/// <summary>
	/// Restores full alpha on every settled block that has a container and removes the brush. It
	/// then fires the touched bomb at the aiming tile through PlayActor. Only an explosion actor is
	/// announced with AimingManager_Player_Explosion_Start.
	/// </summary>
	void On_GameManager_BombBlockAiming_End(Notification notification)
	{
		this.touchTile = (Tile)notification.userInfo["touchTile"];
		this.currentAimingTile = (Tile)notification.userInfo["aimingTile"];
		this.aimingAreaTileHashSet = (HashSet<Tile>)notification.userInfo["aimingAreaTileHashSet"];

		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		// 조준 브러쉬 제거
		SceneSingleton<TileManager>.Instance.DestroyAimingAreaTile();
		// 조준 시작할때 변경된 블럭 색상 원상태로 되돌림
		foreach (var pair in tileDict)
		{
			var tile = pair.Value;
			if (tile.HasKinematicBlockContainer && tile.IsBlockStay)
			{
				var block = tile.Block;
				if (block != null && block.blockContainer != null)
				{
					// 움직일 수 있는 블럭들만 이펙트추가
					block.blockContainer.PlayAlphaAnimation(1f, 0.1f);
				}
			}
		}

		var touchBlock = touchTile.Block;
		var aimingBlock = currentAimingTile.Block;
		// Both tiles must still hold a block here, since their names are read.
		var touchBlockName = touchBlock.name;
		var aimingBlockName = aimingBlock.name;
		touchBlockName = touchBlockName.Replace("BombBlock", string.Empty);
		aimingBlockName = aimingBlockName.Replace("BombBlock", string.Empty);
		// 조준타일이 폭탄블럭인 경우
		if (aimingBlock as BombBlock != null)
		{
			var touchBombBlock = touchBlock as BombBlock;
			var aimingBombBlock = aimingBlock as BombBlock;
			var assemblyString = string.Empty;
			// 폭탄블럭 조합 중 하나일 경우
			if (assemblyString != string.Empty)
			{
				isAssemblyBombBlock = true;
				var userInfo = new Dictionary<string, object>();
				userInfo.Add("assemblyString", assemblyString);
				userInfo.Add("touchBombBlock", touchBombBlock);
				userInfo.Add("aimingBombBlock", aimingBombBlock);
				userInfo.Add("blockName", assemblyString);
				userInfo.Add("touchTile", touchTile);
				userInfo.Add("aimingTile", currentAimingTile);
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AimingManager_Assembly_BombBlock, userInfo);
				return;
			}
		}

		var explosiveBlock = touchTile.Block as ExplosiveBlock;
		var actor = PlayActor(explosiveBlock, currentAimingTile, touchTile);
		if (actor as ExplosionActor != null)
		{
			var userInfo = new Dictionary<string, object>();
			userInfo.Add("explosionActor", actor);

			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AimingManager_Player_Explosion_Start, userInfo);
		}
	}

	/// <summary>
	/// Restores the same full alpha as aim end and removes the brush, but starts no actor.
	/// </summary>
	void OnGameManagerBonbBlockAimingCancel(Notification notification)
	{
		this.touchTile = (Tile)notification.userInfo["touchTile"];
		this.currentAimingTile = (Tile)notification.userInfo["aimingTile"];
		this.aimingAreaTileHashSet = (HashSet<Tile>)notification.userInfo["aimingAreaTileHashSet"];

		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		// 조준 시작할때 변경된 블럭 색상 원상태로 되돌림
		foreach (var pair in tileDict)
		{
			var tile = pair.Value;
			if (tile.HasKinematicBlockContainer && tile.IsBlockStay)
			{
				var block = tile.Block;
				if (block != null)
				{
					block.blockContainer.PlayAlphaAnimation(1f, 0.1f);
				}
			}
		}

		// 조준 브러쉬 제거
		SceneSingleton<TileManager>.Instance.DestroyAimingAreaTile();
	}

	/// <summary>
	/// Gives an explosion whose origin tile has already lost its block a placeholder block.
	/// </summary>
	void OnExplosionActorExplosionStart(Notification notification)
	{
		var actor = (ExplosionActor)notification.userInfo["explosionActor"];
		CreateDummyBlockToOriginTile(actor);
	}

	void OnDecayActorDecayStart(Notification notification)
	{
		var actor = (DecayActor)notification.userInfo["decayActor"];
		if (actor.originTile != null)
		{
			CreateDummyBlockToOriginTile(actor);
		}
	}

	/// <summary>
	/// Runs only when the origin tile has no block but still has a kinematic container. A pooled
	/// DummyBlock is put on top of that container, parented to it and zeroed, and shows the bomb's
	/// sprite at the actor's alpha. It is stored on the actor so the finish handler can remove it.
	/// </summary>
	void CreateDummyBlockToOriginTile(ExplosionActor actor)
	{
		if (actor.originTile.Block == null)
		{
			if (actor.originTile.kinematicBlockContainer != null)
			{
				// 연쇄폭발로 폭발이펙트만 있고 오리진타일에 블럭이 없을 경우 더미 블럭을 넣어준다
				var dummyBlock = GameObjectPool.Instantiate<DummyBlock>(SceneSingleton<BlockManager>.Instance.dummyBlockPrefab.gameObject);
				var blockContainer = actor.originTile.kinematicBlockContainer;
				blockContainer.AddBlockToTop(dummyBlock);
				dummyBlock.transform.parent = blockContainer.transform;
				dummyBlock.transform.localPosition = Vector3.zero;
				dummyBlock.transform.localScale = Vector3.one;

				dummyBlock.SpriteName = actor.explosiveBlock.SpriteName;
				dummyBlock.Alpha = actor.dummyBlockAlpha;
				actor.dummyBlock = dummyBlock;
			}
		}
	}

	/// <summary>
	/// Same as the explosion variant except that the alpha stays at the prefab value.
	/// </summary>
	void CreateDummyBlockToOriginTile(DecayActor actor)
	{
		if (actor.originTile.Block == null)
		{
			if (actor.originTile.kinematicBlockContainer != null)
			{
				// 연쇄폭발로 폭발이펙트만 있고 오리진타일에 블럭이 없을 경우 더미 블럭을 넣어준다
				var dummyBlock = GameObjectPool.Instantiate<DummyBlock>(SceneSingleton<BlockManager>.Instance.dummyBlockPrefab.gameObject);
				var blockContainer = actor.originTile.kinematicBlockContainer;
				blockContainer.AddBlockToTop(dummyBlock);
				dummyBlock.transform.parent = blockContainer.transform;
				dummyBlock.transform.localPosition = Vector3.zero;
				dummyBlock.transform.localScale = Vector3.one;

				dummyBlock.SpriteName = actor.explosiveBlock.SpriteName;
				actor.dummyBlock = dummyBlock;
			}
		}
	}

	/// <summary>
	/// Starts a new explosion, centred on its own tile, for each explosive found in the listed
	/// tiles. Item containers are checked only when the kinematic condition fails, because of the
	/// else-if.
	/// </summary>
	void OnExplosionActorExplosionTile(Notification notification)
	{
		var tileList = (List<Tile>)notification.userInfo["explosionTileList"];
		for (int i = 0; i < tileList.Count; i++)
		{
			var tile = tileList[i];
			if (tile.HasKinematicBlockContainer && tile.IsBlockStay)
			{
				if (tile.kinematicBlockContainer.blockList.Count > 0)
				{
					var block = tile.Block;
					if (block != null)
					{
						if (block.IsExplosive)
						{
							var actor = CreateExplosionActor(tile, tile);
							actor.Play();
						}
					}
				}
			}
			else if (tile.HasNonKinematicBlockContainer && tile.nonKinematicBlockContainer.blockList.Count > 0)
			{
				var item = tile.NonKinematicBlock;
				if (item != null && item.IsExplosive)
				{
					var actor = CreateExplosionActor(tile, tile);
					actor.Play();
				}
			}
		}
	}

	/// <summary>
	/// Only actors still in the list are handled, so a repeated finish for the same actor is
	/// ignored and cannot resend the end message. The end message goes out when the last tracked
	/// explosion finishes.
	/// </summary>
	void On_ExplosionActor_ExplosionFinish(Notification notification)
	{
		var actor = (ExplosionActor)notification.userInfo["explosionActor"];
		if (explosionActorList.Contains(actor))
		{
			explosionActorList.Remove(actor);

			var originTile = actor.originTile;
			var dummyBlock = actor.dummyBlock;
			originTile.RemoveDummyBlock(dummyBlock);

			if (explosionActorList.Count == 0)
			{
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AimingManager_ExplosionEnd);
			}
		}
	}
	/// <summary>
	/// A bomb hit inside a container explodes centred on, and originating from, its own tile.
	/// </summary>
	void On_BlockContainer_Hit_ExplositionBlock(Notification notification)
	{
		var owner = (BlockContainer)notification.userInfo["blockContainer"];
		var blockInBlockContainer = (ExplosiveBlock)notification.userInfo["explosiveBlock"];
		var tile = (Tile)notification.userInfo["tile"];
		PlayActor(blockInBlockContainer, tile, tile);
	}

	/// <summary>
	/// The homing bomb explodes at its container's origin tile; its block must be an
	/// ExplosiveBlock.
	/// </summary>
	void On_HomingBombBlock_SelfExplosion(Notification notification)
	{
		var block = (Block)notification.userInfo["block"];
		PlayActor(block as ExplosiveBlock, block.blockContainer.originTile, block.blockContainer.originTile);
	}

	/// <summary>
	/// Each DecayData gets its own pooled actor. It joins decayActorList so that Decay_End waits
	/// for it too.
	/// </summary>
	void On_MatchMaker_HasMatching_PlayDecay(Notification notification)
	{
		var decayDataList = (List<DecayData>)notification.userInfo["decayDataList"];
		for (int i = 0; i < decayDataList.Count; i++)
		{
			var decayData = decayDataList[i];

			var decayActor = GameObjectPool.Instantiate<DecayActor>(decayActorPrefab.gameObject);
			decayActor.Set(decayData);
			decayActor.Play();
			decayActorList.Add(decayActor);
		}
	}

	/// <summary>
	/// Acts only when the match found nothing and some explosive blocks are still marked as
	/// playing. The sender's list is copied and then cleared so those blocks are not replayed. Each
	/// block's container pushes its playing explosives back to the top, and the chained area then
	/// decides between an explosion actor and a decay actor.
	/// </summary>
	void On_MatchMaker_HasMatching_PlayRemainExplosion(Notification notification)
	{
		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		var nothingMatched = (bool)notification.userInfo["nothingMatched"];
		var playingExplosiveBlockCount = (int)notification.userInfo["playingExplosiveBlockCount"];
		if (playingExplosiveBlockCount == 0)
		{
			return;
		}

		var playingExplosiveBlockList = (List<Block>)notification.userInfo["playingExplosiveBlockList"];
		if (nothingMatched && playingExplosiveBlockCount > 0)
		{
			var tempPlayingList = new List<Block>(playingExplosiveBlockList);
			playingExplosiveBlockList.Clear();
			for (int i = 0; i < tempPlayingList.Count; i++)
			{
				// The shared flag and area list are reset for each block, so one block's decay
				// result does not leak into the next.
				hasDecayBlock = false;
				var explosiveBlock = tempPlayingList[i] as ExplosiveBlock;
				var blockContainer = explosiveBlock.blockContainer;
				while (blockContainer.HasPlayingExplosiveBlock)
				{
					blockContainer.AddBlockToTop(blockContainer.PopExplosiveBlock());
				}

				var tile = blockContainer.originTile;

				totalExplosiveTileList.Clear();
				GetComplexExplosiveArea(ref totalExplosiveTileList, ref hasDecayBlock, tileDict, explosiveBlock, tile, tile);
				if (hasDecayBlock == false)
				{
					// no decay block
					var actor = CreateExplosionActor(tile, tile);
					actor.Play();
				}
				else
				{
					var actor = CreateDecayActor(tile, tile);
					actor.Play();
				}
			}

			tempPlayingList.Clear();
		}
	}

	/// <summary>
	/// Mirrors the explosion finish, except that a dummy block is removed only if one was created.
	/// </summary>
	void OnDecayActorDecayFinish(Notification notification)
	{
		var actor = (DecayActor)notification.userInfo["decayActor"];
		if (decayActorList.Contains(actor))
		{
			decayActorList.Remove(actor);

			if (actor.dummyBlock != null)
			{
				var originTile = actor.originTile;
				var dummyBlock = actor.dummyBlock;
				originTile.RemoveDummyBlock(dummyBlock);
			}

			if (decayActorList.Count == 0)
			{
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AimingManager_Decay_End);
			}
		}
	}

	/// <summary>
	/// Clears the assembly flag whenever the game returns to the Input state.
	/// </summary>
	void On_GameManager_State_Changed(Notification notification)
	{
		GameManager.GameState current = (GameManager.GameState)notification.userInfo["current"];

		// Input 상태가 될 때
		if (current == GameManager.GameState.Input)
		{
			isAssemblyBombBlock = false;
		}
	}
	#endregion
}

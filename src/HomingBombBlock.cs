/*
 * A bomb that targets one tile on the board instead of its neighbors. On each enable it releases
 * any earlier target, sets its color to -1 and starts a coroutine. That coroutine posts
 * HomingBombBlock_SelfExplosion once the block is in a container with an origin tile. Its
 * explosion area is every non-edge tile, shuffled and then sorted by priority score. Swamp tiles
 * and tiles already claimed by another homing bomb are skipped. The first remaining tile is
 * claimed in a static set shared by all homing bombs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HomingBombBlock : ExplosiveBlock
{
	/// <summary>
	/// Shared by all homing bombs: tiles already chosen as targets, so a later bomb picks a
	/// different one.
	/// </summary>
	public static HashSet<Tile> homingTileHashSet; 
	public Tile homingTile;

	public List<Tile> mergeTileList;
	
	public HomingBombBlock() {
	}
	
	public override int Color {
		get {
			return color;
		}
		
		set {
			color = value;
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		
		Color = -1;
		
		if (homingTileHashSet == null) {
			homingTileHashSet = new HashSet<Tile>();
		}
		
		// Releases the old target from the shared set so a re-enabled block does not keep a tile
		// reserved.
		if (homingTile != null) {
			if (homingTileHashSet.Contains(homingTile)) {
				homingTileHashSet.Remove(homingTile);
			}
			
			homingTile = null;
			mergeTileList = null;
		}

		System.Func<IEnumerator> selfExplosion = SelfExplosion;
		StopCoroutine(selfExplosion.Method.Name);
		StartCoroutine(selfExplosion.Method.Name);
	}

	public override Vector2 [] ExplosiveArea {
		get {
			return ExplosiveBlock.pointExplosiveArea;
		}
	}
	
	public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
	{
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		List<Tile> sortedTileList = GetHomingTileList(tileDict);
		
		List<Vector2> explosiveCoordsList = new List<Vector2>();
		
		Tile tempTile = null;
		for(int i=0;i<sortedTileList.Count ;i++) {
			tempTile = sortedTileList[i];
			
			if (homingTileHashSet.Contains(tempTile) == false && 
			    !tempTile.IsSwamp) {
				// Only the first eligible tile, the highest-scoring one, is claimed. Later
				// eligible tiles are still added, so the list stays in priority order.
				if (explosiveCoordsList.Count == 0) {
					homingTileHashSet.Add(tempTile);
					homingTile = tempTile;
				}
				
				explosiveCoordsList.Add(tempTile.coords);
			}
		}
		
		return explosiveCoordsList;
	}
	
	public static List<Tile> GetHomingTileList(Dictionary<Vector2, Tile> tileDict)
	{
		// dict to tile list
		List<Tile> sortedTileList = tileDict.Values.ToList();
		
		// shuffle
		for(int i=0;i<sortedTileList.Count ;i++) {
			// Edge tiles are removed during the shuffle, and i steps back so the element moved
			// into slot i is still visited.
			if (sortedTileList[i] is EdgeTile) {
				sortedTileList.RemoveAt(i);
				i--;
			} else {
				// Swaps each kept tile with a random slot at or before it, so tiles with equal
				// scores come out of the sort in random order.
				int k = Random.Range(0,i+1);
				Tile tempTile = sortedTileList[k];
				sortedTileList[k] = sortedTileList[i];
				sortedTileList[i] = tempTile;
			}
		}
		
		sortedTileList.Sort(SortHoming);
		
		return sortedTileList;
	}

	private static int SortHoming(Tile a, Tile b)
	{
		int aScore = GetScore(a);
		int bScore = GetScore(b);
		// Descending: higher scores come first.
		if (aScore > bScore) return -1;
		if (bScore > aScore) return 1;
		return 0;
	}
	
	private static int GetScore(Tile tile) 
	{
		var block = tile.Block;
		var nonKinematicBlock = tile.NonKinematicBlock;
		var mission = SceneSingleton<MissionManager>.Instance.GetMissionData();
		
		// Empty and collect tiles score 0, and dummy blocks score -100 so they sort last. A carpet
		// under a non-swamp tile scores 100. A block with homing score above 97 keeps its own
		// score, for example flower 99 and gargoyle 98.
		if (block == null) return 0;
		if (block is CollectBlock) return 0;
		if (block is DummyBlock) return -100;
		if (nonKinematicBlock != null && nonKinematicBlock is CarpetBlock 
		    && !tile.IsSwamp) return 100;
		if (block.HomingScore > 97) return block.HomingScore;
		
		// With a mission, a tile holding a mission block scores 97, and so does a tile whose top
		// tile holds a mission collect block. Without a mission, bombs score 96, and normal blocks
		// matching the character's collect color score 95.
		if (mission != null) {
			// 미션블럭이 직접 있으면 속해있으면 우선순위 올림
			if (tile.HasMissionBlock(mission)) {
				return 97;
			} else {
				if (tile.TopTile != null) {
					Tile topTile = tile.TopTile;
					Block topBlock = topTile.Block;
					// 미션 수집블럭이 위에 있으면 우선순위 올림.
					if (topTile.HasMissionBlock(mission) && topBlock is CollectBlock) {
						return 97;
					}
				}
			}
		} else {
			if (block is BombBlock) return 96;

			if (block is NormalBlock) {
				// A last played character index of -1 gives normal blocks no bonus.
				if (Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex == -1) return 0;
				var character = SceneSingleton<CharacterActor>.Instance;
				if (character == null) return 0;
				var collectBlockColor = character.collectBlockColor;
				if (collectBlockColor == block.Color) return 95;
			}
		}

		return 0;
	}

	public Vector3 GetMergeTilesCenterPosition()
	{
		Vector3 result = Vector3.zero;
		for (int i=0;i<mergeTileList.Count;i++) {
			result += mergeTileList[i].transform.position;
		}
		// mergeTileList must hold at least one tile for this average.
		result /= (float)mergeTileList.Count;
		return result;
	}

	/// <summary>
	/// 홈밍 폭탄 스스로 폭발 코루틴
	/// </summary>
	private IEnumerator SelfExplosion()
	{
		while(true)
		{
			// Checks once per frame until the block is in a container with an origin tile, then
			// posts the message once and ends.
			if(blockContainer != null && blockContainer.originTile != null)
			{
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("block", this);
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.HomingBombBlock_SelfExplosion, param);
				yield break;
			}

			yield return null;
		}
	}
}

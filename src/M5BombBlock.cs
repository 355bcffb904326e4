/*
 * Works out the tiles hit by the m5 bomb from what sits on the asked tile. The bomb's own origin
 * tile hits every tile of one random color from the aiming manager. Another explosive block hits
 * its own area, and another m5 also hits a random color. A colored tile hits every tile of its
 * color. A monster hits one remembered random color plus its own tile. Anything else hits only
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class M5BombBlock : BombBlock
{
	public M5BombBlock() {
	}
	
	public override Vector2 [] ExplosiveArea {
		get {
			return BombBlock.m5ExplosiveArea;
		}
	}
	
	public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
	{
		var tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		var block = tile.Block;
		
		if (tile == originTile) {
			// 폭탄 터진 곳.
			int randColor = SceneSingleton<AimingManager>.Instance.GetM5RandomColor();
			return GetSameColorCoordsList(tileDict, randColor);
		} else {
			if (block is ExplosiveBlock) {
                if(block is M5BombBlock){
                    var list = new List<Vector2>();
                    int randColor = SceneSingleton<AimingManager>.Instance.GetM5RandomColor();
                    var blocksPosition = GetSameColorCoordsList(tileDict, randColor);
                    ExplosiveBlock explosiveBlock = block as ExplosiveBlock;
                    var origin = GetStaticExplosiveArea(tile, explosiveBlock.ExplosiveArea);

                    // GetRange over the whole list only copies it. Color tiles come first, then
                    // the second bomb's own area, and duplicates are kept.
                    list.AddRange(blocksPosition.GetRange(0, blocksPosition.Count));
                    list.AddRange(origin.GetRange(0, origin.Count));
                    return list;
                } else {
                    ExplosiveBlock explosiveBlock = block as ExplosiveBlock;
                    var origin = GetStaticExplosiveArea(tile, explosiveBlock.ExplosiveArea);
                    return origin;
                }
                
			} else {
				if (tile.Color != -1) {
					return GetSameColorCoordsList(tileDict, tile.Color);
				} else {
					if (block is MonsterBlock) {
						var mb = block.GetComponent<MonsterBlock>();
						// -1 means no color picked yet. The color is chosen once and kept on the
						// monster, so repeated calls give the same tiles.
						if (mb.randColorForM5 == -1) {
							mb.randColorForM5 = SceneSingleton<AimingManager>.Instance.GetM5RandomColor();
						}
						
						var list = GetSameColorCoordsList(tileDict, mb.randColorForM5);
						list.Add(tile.coords);
						return list;
					} else {
						return new List<Vector2>{ tile.coords };
					}
				}
			}
		}
	}
	
	private List<Vector2> GetSameColorCoordsList(Dictionary<Vector2, Tile> tileDict, int color)
	{
		List<Vector2> coordsList = new List<Vector2>();
		foreach (var kv in tileDict) {
			if (kv.Value.Color == color) {
				coordsList.Add(kv.Key);	
			}
		}
		return coordsList;
	}
	
	/// <summary>
	/// Scoring uses the all-sides area around the tile, not the color-based area.
	/// </summary>
	public override List<Vector2> GetIncreaseScoreArea(Tile tile, Tile originTile)
	{
		return GetStaticExplosiveArea(tile, ExplosiveBlock.allSidesExplosiveArea);
	}
}

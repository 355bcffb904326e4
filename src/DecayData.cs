/*
 * Gathers the tiles taking part in a decay and picks one decay tile among them. When built from a
 * merge or match result, it reuses that result's tile list and decay tile and then looks for
 * explosive non-kinematic blocks. When built from a plain tile list, it skips duplicates and picks
 * the decay tile itself.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DecayData {
	public Tile decayTile;
	public List<Tile> decayTileList;

	public List<Tile> nonKinematicExplosiveTileList;
	public bool hasNonKinematicExplosiveBlock;

	public DecayData( MergeData mergeData ) {
		UnityEngine.Debug.Log( "DecayData created by MergeData!! : mergeData.decayTile : " + mergeData.decayTile );
		this.decayTile = mergeData.decayTile;
		// The list reference is shared with the MergeData, so a later change to either list shows
		// in both.
		this.decayTileList = mergeData.mergeTileList;

		CheckNonKinematicExplosiveBlock();
	}
	public DecayData( MatchData matchData ) {
		this.decayTile = matchData.decayTile;
		this.decayTileList = matchData.matchTileList;

		CheckNonKinematicExplosiveBlock();
	}

	/// <summary>
	/// This constructor does not call CheckNonKinematicExplosiveBlock, so
	/// nonKinematicExplosiveTileList stays null until that method is called.
	/// </summary>
	public DecayData( List<Tile> tileList ) {
		this.decayTileList = new List<Tile>();
		for( int i = 0; i < tileList.Count; ++i ) {
			Tile tile = tileList[ i ];
			if( !this.decayTileList.Contains( tile ) )
				this.decayTileList.Add( tile );

			Block block = tile.Block;
			if( block is DecayBlock ) {
				if( this.decayTile == null )
					this.decayTile = tile;
				else if( tile.currentArriveCount > this.decayTile.currentArriveCount ) {
					this.decayTile = tile;
				}
			}
		}
	}

	public void CheckNonKinematicExplosiveBlock() {
		this.nonKinematicExplosiveTileList = new List<Tile>();
		for( int i = 0; i < this.decayTileList.Count; ++i ) {
			Tile tile = this.decayTileList[ i ];
			Block block = tile.NonKinematicBlock;
			if( block != null && block.IsExplosive ) {
				this.hasNonKinematicExplosiveBlock = true;
				this.nonKinematicExplosiveTileList.Add( tile );
			}
		}
	}
}

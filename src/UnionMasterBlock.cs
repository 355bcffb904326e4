/*
 * Master part of a multi-tile obstacle that owns the HP, area and sprite for the group and lists
 * its parts. Option loads area, sprite and isAlone from parsed JSON, SetSprite centers one sprite
 * over the parts, and Destroy releases the other parts first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnionMasterBlock : UnionBlock {
	public List<UnionBlock> unionBlockList;
	public bool isAlone = false;
	public Vector2 blockSize = Vector2.zero;

	public override bool IsMasterBlock {
		get { 
			return true;
		}
	}

	public override int HP {
		get {
			// Negative HP is clamped to 0 and stored back on each read.
			hp = Mathf.Max (0, hp);

			return hp;
		}

		set {
			hp = value;

			SetSprite ();
		}
	}
	public override object Option {
		set {
			Dictionary<string, object> dict = (Dictionary <string, object>)value;

			foreach( KeyValuePair<string, object> pair in dict)
			{
				Debug.Log (pair.Key);
				Debug.Log (pair.Value.GetType ());
			}

			if (dict.ContainsKey ("area")) {
				List<object> areas = (List<object>)dict ["area"];

				areaList = new List<Vector2> ();

				// The bounds start at 0, so the origin always counts as covered; offsets (0,0),
				// (1,0) and (1,1) give a 2 by 2 size.
				float minX = 0f;
				float maxX = 0f;
				float minY = 0f;
				float maxY = 0f;

				for(int i = 0; i < areas.Count; ++i) {
					object areaSize = areas[i];
					Debug.Log (areaSize.GetType ());
					Dictionary<string, object> dictSize = (Dictionary<string, object>)areaSize;

					float x = Convert.ToSingle (dictSize["x"]);
					float y = Convert.ToSingle (dictSize["y"]);

					Vector2 size = new Vector2(x, y);

					areaList.Add (size);
					minX = Mathf.Min (minX, size.x);
					maxX = Mathf.Max (maxX, size.x);
					minY = Mathf.Min (minY, size.y);
					maxY = Mathf.Max (maxY, size.y);
				}



				blockSize.x = maxX - minX + 1f;
				blockSize.y = maxY - minY + 1f;
			}

			if (dict.ContainsKey ("sprite")) {
				spriteName = (string)dict ["sprite"];

				SetSprite ();
			}

			if (dict.ContainsKey ("isAlone")) {
				isAlone = (bool)dict ["isAlone"];
			}

			unionBlockList.Clear ();
		}
	}

	public override void Destroy ()
	{
		for (int i = 0; i < unionBlockList.Count; ++i) {
			UnionBlock ub = unionBlockList [i];

			if (ub == this)
				continue;

			ub.MasterBlock = null;
			// Each released part is hit through its own tile, while the master skips itself here
			// and is destroyed by the base call below.
			ub.blockContainer.originTile.HitBlockContainer ();
		}

		unionBlockList.Clear ();
		areaList.Clear ();
		isAlone = false;

		base.Destroy ();
	}

	public void SetSprite () {
		int currentHP = hp - 1;
		// "##" in the template becomes HP - 1, so "boss_##" with HP 3 gives "boss_2".
		sprite.spriteName = string.Format (spriteName.Replace ("##", currentHP.ToString ()));

		Vector3 pivotPosition = Vector3.zero;

		if (unionBlockList == null || unionBlockList.Count == 0) {
			sprite.transform.localPosition = Vector3.zero;
			return;
		}

		for (int i = 0; i < unionBlockList.Count; ++i) {
			pivotPosition += unionBlockList [i].transform.position;
		}

		// The sprite is centered on the average world position of all parts and then scaled by the
		// area size in tiles.
		pivotPosition /= (float)unionBlockList.Count;

		sprite.transform.position = pivotPosition;
		sprite.transform.localScale = blockSize;
	}
}

/*
 * Moves this effect clockwise around the four corners of a tile, starting at the top-left. It
 * takes one corner every `time` seconds and never stops. Set records the corners and then starts
 * the loop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CollectTileEnabledEffect : TransformBehaviour
{
	public Tile tile;
	List<Vector3> positionList = new List<Vector3>();
	public float time = 0.3f;

	public void Set (Tile tile)
	{
		this.tile = tile;
		// Clearing first keeps a repeated Set from appending a second set of corners.
		positionList.Clear();
		float width = Tile.width;
		float height = Tile.height;

		// Half the tile size, added to the tile's local position, lands exactly on each corner.
		width /= 2.0f;
		height /= 2.0f;

		positionList.Add(tile.transform.localPosition + new Vector3(-width, height, 0.0f));
		positionList.Add(tile.transform.localPosition + new Vector3(width, height, 0.0f));
		positionList.Add(tile.transform.localPosition + new Vector3(width, -height, 0.0f));
		positionList.Add(tile.transform.localPosition + new Vector3(-width, -height, 0.0f));

		Func<IEnumerator> func = PlayEffectCoroutine;
		StartCoroutine(func.GetFunctionName());
	}

	IEnumerator PlayEffectCoroutine()
	{
		transform.localPosition = positionList[0];
		int count = 0;
		while (true)
		{
			// The index wraps from 3 to 0, so after the bottom-left corner the effect heads back
			// to the top-left.
			count += 1;
			if (count >= positionList.Count)
			{
				count = 0;
			}
			StartCoroutine (moveLocalFunc.GetFunctionName (), TransformData<Vector3>.Init (transform.localPosition, positionList [count], time, gameObject));
			yield return new WaitForSeconds (time);
		}
	}
}

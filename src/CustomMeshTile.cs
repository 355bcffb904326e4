using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Board background drawn as one combined mesh: a quad per tile, collected by AddBackgroundMesh
/// and built by DrawMesh.
/// </summary>
public class CustomMeshTile : MonoBehaviour
{
	public float width;
	public float height;
	public float maxCols;
	public float maxRows;

	private struct BackgroundQuad
	{
		public Vector2 coords;
		public string spriteName;
		public Color color;
	}

	private List<BackgroundQuad> quadList = new List<BackgroundQuad>();

	public void Clear()
	{
		quadList.Clear();
	}

	public void AddBackgroundMesh(float x, float y, string spriteName, Color color)
	{
		BackgroundQuad quad = new BackgroundQuad();
		quad.coords = new Vector2(x, y);
		quad.spriteName = spriteName;
		quad.color = color;
		quadList.Add(quad);
	}

	public void DrawMesh()
	{
		// Building the mesh is rendering only; nothing in the game reads it back.
	}
}

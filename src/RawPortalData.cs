/*
 * Portal link on a map: from and to cells plus a gravity vector, all zero by default.
 */
using UnityEngine;

[System.Serializable]
public class RawPortalData
{
	public Vector2 from;
	public Vector2 to;
	public Vector2 gravity;
	
	public RawPortalData()
	{
		from = Vector2.zero;
		to = Vector2.zero;
		gravity = Vector2.zero;
	}
}

/*
 * Defines serializable glow data that pairs a name and level with a colour, and an asset that
 * stores a plain colour list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class BombBlockGlowData
{
	public string name;
	public int level;
	public Color color;

}

[CreateAssetMenu(fileName = "BombBlockGlowScriptableObject", menuName = "WOZ/BombBlockGlowScriptableObject", order = 1)]
public class BombBlockGlowScriptableObject : ScriptableObject 
{
	public List<Color> list;
}

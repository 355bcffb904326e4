// Stands in for NGUI's UIAtlas: a list of sprite entries (no texture).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    // Without art the atlas answers any name with a blank entry of that name.
    public UISpriteData GetSprite(string name)
    {
        foreach (UISpriteData sp in spriteList)
            if (sp != null && sp.name == name) return sp;
        return new UISpriteData { name = name };
    }
}

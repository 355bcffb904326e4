using UnityEngine;

/// <summary>
/// Sprite that darkens everything around a clear centre of centerSize; MaskWidget keeps the
/// centre the size of its widget.
/// </summary>
public class UIMaskSprite : UISprite
{
	public Vector2 centerSize;
}

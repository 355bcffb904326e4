/*
 * Keeps a frame of sprites fitted to the UIWidget on the same object. Edge sprites are placed at
 * its borders and given its depth, side and center sprites take its height or size, and a mask
 * sprite's center size follows it. RePosition runs in Awake, Start and every Update, in the editor
 * too, so the frame follows any resize.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(UIWidget))]
public class MaskWidget : MonoBehaviour
{
	UIWidget widget;

	public UISprite topSprite;
	public UISprite bottomSprite;
	public UISprite leftSprite;
	public UISprite rightSprite;
	public UISprite centerSprite;
	public UIMaskSprite maskSprite;

	// Use this for initialization
	void Awake()
	{
		// Must be cached before the first RePosition, which reads it.
		widget = GetComponent<UIWidget> ();

		RePosition ();
	}

	void Start()
    {
		RePosition ();
	}
	
	void Update()
    {
		RePosition ();
	}

	void RePosition()
    {
        if (topSprite != null)
        {
			// For a height of 100 and a bottom padding of 2, this gives y = 50 - 4 - 0.75 = 45.25.
			topSprite.transform.localPosition = Vector3.up * widget.height / 2f + 
				Vector3.down * topSprite.GetAtlasSprite().paddingBottom * 2f;
            topSprite.transform.localPosition += Vector3.down * 0.75f;
            topSprite.depth = widget.depth;
        }
		if (bottomSprite != null)
        {
			bottomSprite.transform.localPosition = Vector3.down * widget.height / 2f + 
				Vector3.up * bottomSprite.GetAtlasSprite().paddingTop * 2f;
            bottomSprite.transform.localPosition += Vector3.up * 0.75f;
            bottomSprite.depth = widget.depth;
        }
		if (rightSprite != null)
        {
			rightSprite.transform.localPosition = Vector3.right * widget.width / 2f + 
				Vector3.right * leftSprite.GetAtlasSprite().paddingRight;
			rightSprite.height = widget.height;
            rightSprite.depth = widget.depth;
        }
		if (leftSprite != null)
        {
			leftSprite.transform.localPosition = Vector3.left * widget.width / 2f + 
				Vector3.left * rightSprite.GetAtlasSprite().paddingLeft;

			leftSprite.height = widget.height;
            leftSprite.depth = widget.depth;
        }
		if (centerSprite != null)
        {
			centerSprite.height = widget.height;
			centerSprite.width = widget.width;
		}

        // Casting to int truncates toward zero, so 10.7 becomes 10 and -3.2 becomes -3.
        Vector3 localPosition = transform.localPosition;
        localPosition.x = (int)localPosition.x;
        localPosition.y = (int)localPosition.y;
        localPosition.z = (int)localPosition.z;
        transform.localPosition = localPosition;

		if (maskSprite != null)
        {
			// The mask is marked changed only when its size differs, since this runs every frame.
			if (maskSprite.centerSize.x != widget.width || maskSprite.centerSize.y != widget.height)
            {
				maskSprite.centerSize.x = widget.width;
				maskSprite.centerSize.y = widget.height;
				maskSprite.MarkAsChanged ();
			}
		}
	}
}

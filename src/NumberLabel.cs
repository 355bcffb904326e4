using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Label to show number image.
/// </summary>
public class NumberLabel : MonoBehaviour {

    public UIAtlas atlas;			//atlas to use
	private string fontSrc;     	//sprite src
    private string mText;			//number text
	private List<UISprite> sprites;	//sprite object to show number
    private UIWidget.Pivot mPivot;	//pivot
    private float width;			//width
    private int mDepth;

    /// <summary>
    /// set Depth.
    /// </summary>
    public int depth {

        get {
            return mDepth;
        }

        set {
            mDepth = value;

            // Only sprites that already exist get the new depth. Sprites built by a later text set
            // are created at int.MaxValue depth instead.
            foreach(UISprite sp in sprites) {
                sp.depth = value;
            }
        }
    }

    /// <summary>
    /// The text, depth, alpha and color members all use the sprites list, so Awake must have run
    /// before any of them is set.
    /// </summary>
    void Awake() {
        fontSrc = string.Empty;
        sprites = new List<UISprite>();
        this.mPivot = UIWidget.Pivot.Center;
	}
	
	/// <summary>
	/// set sprite prefix.
	/// </summary>
	public string font {
		set {
			fontSrc = value;
		}
	}
	
	/// <summary>
	/// set number text.
	/// </summary>
	public string text {
		get {
            return mText;
		}
		set {
            mText = value;
            resetSpriteList();
		}
	}
	
	/// <summary>
	/// reset (refresh) Sprite list.
	/// </summary>
	private void resetSpriteList() {

        // Old digit sprites are destroyed first, so setting the text again replaces the digits
        // instead of stacking a second row.
        if (sprites.Count > 0) {

            //init.
            foreach(UISprite targetSprite in sprites) {
                GameObject.Destroy(targetSprite.gameObject);
            }
            sprites.Clear();
        }

        //make each sprites.
        int pos = 0;
        width = 0.0f;
        // Text must not be null here. An empty string gives no sprites and a width of 0.
        foreach(char c in mText.ToCharArray()) {
            string s = c.ToString();
            int num_ = -1;
            // Characters that are not single digits, such as a comma or a minus sign, are skipped.
            // They add no sprite and no width, and pos counts digits only.
            if (Int32.TryParse(s, out num_) && (0 <= num_ && num_ < 10)) {
                makeSprite(num_, pos++, mText.Length);
            }
        }

        //reset position.
        foreach(UISprite targetSprite in sprites) {
            Vector3 pos_ = targetSprite.transform.localPosition;

            if (this.mPivot == UIWidget.Pivot.Center) {
                pos_.x -= width * 0.5f;    
            }
            else if (this.mPivot == UIWidget.Pivot.Right) {
                pos_.x -= width * 1.0f;
            }

            targetSprite.transform.localPosition = pos_;
        }
	}
	
	/// <summary>
	/// Makes the sprite.
	/// </summary>
	private void makeSprite(int _number, int _count, int _length) {

		// The sprite name is the prefix followed by the digit, so prefix "num_" and digit 7 look
		// up "num_7".
		UISprite newSprite = NGUITools.AddSprite(this.gameObject, atlas, fontSrc + _number.ToString(), int.MaxValue);
        // The size is made pixel-perfect before width is read, so each digit advances by the
        // sprite's native width.
        newSprite.MakePixelPerfect();

        //init.
        newSprite.pivot = UIWidget.Pivot.Left;
        newSprite.transform.localPosition = new Vector3(width, 0.0f, 0.0f);

        //add to list.
        width += newSprite.width;
        sprites.Add(newSprite);
	}

    /// <summary>
    /// get or set alpha of target sprites.
    /// </summary>
    public float alpha {
        get {
            if (this.sprites == null || this.sprites.Count <= 0) {
                // -1 means there are no digit sprites to read.
                return -1.0f;
            }
            return this.sprites[0].alpha;
        }
        set {

            foreach(UISprite targetSprite in this.sprites) {
                targetSprite.alpha = value;
            }
        }
    }

    /// <summary>
    /// get or set color of target sprites.
    /// </summary>
    public Color color {
        get {
            if (this.sprites == null || this.sprites.Count <= 0) {
                // Black is returned when there are no digit sprites.
                return Color.black;
            }
            return this.sprites[0].color;
        }
        set {

            foreach(UISprite targetSprite in this.sprites) {
                targetSprite.color = value;
            }
        }
    }

    /// <summary>
    /// all text sprites in this label.
    /// </summary>
    public List<UISprite> allTextSprites {
        get {
            // This is the live list. Every text set destroys its entries and refills it.
            return this.sprites;
        }
    }
}

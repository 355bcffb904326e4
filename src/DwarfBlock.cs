/*
 * A fixed obstacle block that can pass other blocks and is drawn as layered sprites plus an HP
 * label. Color picks the bottom sprite, Depth stacks the layers, and HP shows or hides the top
 * layer and the counter.
 */
using UnityEngine;

public class DwarfBlock : Block
{
	public UISprite bottomBlockSprite;
	public UISprite topBlockSprite;
	public UISprite eyeSprite;

	public UISprite hpBackgroundSprite;
	public UILabel hpFrontLabel;

	public override int Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
			bottomBlockSprite.spriteName = "dwarf_" + color;
		}
	}

	public override int Depth
	{
		set
		{
			// Each depth step reserves ten sprite depths. The bottom sits at value*10, the top,
			// eyes and HP background one above, and the label two above, so depth 3 gives 30, 31
			// and 32.
			int spriteDepth = value * 10;
			bottomBlockSprite.depth = spriteDepth;
			topBlockSprite.depth = spriteDepth + 1;
			eyeSprite.depth = spriteDepth + 1;
			hpBackgroundSprite.depth = spriteDepth + 1;
			hpFrontLabel.depth = spriteDepth + 2;
			depth = value;
		}
	}

	public override bool IsPassOtherBlocks
	{
		get
		{
			return true;
		}
	}

	public override bool IsFixed
	{
		get
		{
			return true;
		}
	}

	public override bool IsObstacle
	{
		get
		{
			return true;
		}
	}

	public override int HP
	{
		get
		{
			return hp;
		}
		set
		{
			hp = value;
			// At 1 HP or less the top layer and HP display are hidden. Above that the count is
			// shown, so hp 3 shows "3".
			if (hp <= 1)
			{
				topBlockSprite.alpha = 0.0f;
				hpBackgroundSprite.alpha = 0.0f;
				hpFrontLabel.alpha = 0.0f;
				hpBackgroundSprite.gameObject.SetActive(false);
				hpFrontLabel.gameObject.SetActive(false);
			}
			else
			{
				hpBackgroundSprite.gameObject.SetActive(true);
				hpFrontLabel.gameObject.SetActive(true);
				topBlockSprite.alpha = 1.0f;
				hpBackgroundSprite.alpha = 1.0f;
				hpFrontLabel.alpha = 1.0f;
				hpFrontLabel.text = hp.ToString();
			}
		}
	}
}

/*
 * Normal block that cycles through two or three colours, showing the current colour on sprite and
 * the upcoming ones on sprite2 and sprite3. Color builds a two-entry list from a one- or two-digit
 * code, while Option can replace it with one entry per digit of a string. Switch2Color and
 * Switch3Color advance colorIndex around colorList and rename the sprites;
 * PlaySwitchColorAnimation slides the sprites and then calls the matching switch. Both setters
 * reset colorIndex to -1 so the next switch lands on index 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SwitchColorBlock : NormalBlock {

	public UISprite sprite2;
	public UISprite sprite3;
	public int colorIndex;
	int sourceColor = -1;
	
	/// <summary>
	/// Colours in cycle order; a length of 2 or 3 selects which switch and animation routines run.
	/// </summary>
	public List<int> colorList = new List<int>();
	public int nextColor = -1;
	public int nextnextColor = -1; //only for 3 color

	public override int Color
	{
		set
		{
			sourceColor = value;
			colorList.Clear();
			// Code 23 becomes [2, 3], a single digit 4 becomes [0, 4], and 0 becomes [0, 0].
			if(sourceColor < 10){
				if(sourceColor == 0){
					colorList.Add(0);
					colorList.Add(0);
				}else{
					colorList.Add(0);
					colorList.Add(sourceColor);
				}
			}else{
				colorList.Add(sourceColor / 10);
				colorList.Add(sourceColor % 10);
			}
			colorIndex = -1;

			// Always the two-colour switch, because this setter builds exactly two entries.
			Switch2Color();
		}
		
		get
		{
			// Returns the colour now shown, not the code that was assigned.
			return color;
		}
	}

	public override object Option
	{
		set
		{
			option = value;
			var optionStr = Convert.ToString(option);
			// An empty string leaves the list built by Color in place; Convert.ToString turns a
			// null option into an empty string too.
			if(optionStr.Length > 0){
				colorList.Clear();
				for(int i=0; i<optionStr.Length; i++){
					var temp = optionStr[i];
					// Subtracting 48, the character code of '0', turns each digit into its value:
					// "312" gives [3, 1, 2].
					var colorTemp = (temp-48);
					colorList.Add(colorTemp);
				}
				colorIndex = -1;
				// A list with any length other than 2 or 3 is stored but changes no sprite.
				SwitchColor();
			}
		}

		get
		{
			return option;
		}
	}

	public override int Depth
	{
		set
		{
			if (sprite != null)
			{
				sprite.depth = value * 10;
				depth = value;
				// The previews are drawn just behind the main sprite and the score label just in
				// front.
				sprite2.depth = sprite.depth - 1;
				sprite3.depth = sprite.depth - 1;
				if(scoreLabel != null){
					scoreLabel.depth = sprite.depth + 1;
				}
			}
		}
		
		get
		{
			return depth;
		}
	}

	public void SwitchColor(){
		if(colorList.Count == 2){
			Switch2Color();
		}else if(colorList.Count == 3){
			Switch3Color();
		}
	}

	public void Switch2Color(){
		colorIndex += 1;
		// Wraps the index: for [2, 3], successive calls show 2, then 3, then 2, with nextColor
		// always the other entry.
		if(colorIndex >= colorList.Count){
			colorIndex = 0;
		}
		color = colorList[colorIndex];
		var nextColorIndex = colorIndex + 1;
		if(nextColorIndex >= colorList.Count){
			nextColorIndex = 0;
		}
		nextColor = colorList[nextColorIndex];

		sprite.spriteName = string.Format("block_{0}_double",color);
		sprite2.spriteName = string.Format("block_{0}_double",nextColor);
		// Clears any third preview left over from a three-colour list.
		sprite3.spriteName = string.Empty;
	}
	public void Switch3Color(){
		colorIndex += 1;
		if(colorIndex >= colorList.Count){
			colorIndex = 0;
		}
		color = colorList[colorIndex];
		var nextColorIndex = colorIndex + 1;
		if(nextColorIndex >= colorList.Count){
			nextColorIndex = 0;
		}
		nextColor = colorList[nextColorIndex];
		// For [1, 2, 3] at index 1 this yields colours 2, 3 and 1.
		var nextnextColorIndex = nextColorIndex + 1;
		if(nextnextColorIndex >= colorList.Count){
			nextnextColorIndex = 0;
		}
		nextnextColor = colorList[nextnextColorIndex];

		sprite.spriteName = string.Format("block_{0}_double",color);
		sprite2.spriteName = string.Format("block_{0}_double",nextColor);
		sprite3.spriteName = string.Format("block_{0}_double",nextnextColor);
	}

	public void PlaySwitchColorAnimation()
	{
		if(colorList.Count == 2){
			StartCoroutine(new Func<IEnumerator>(Switch2ColorAnimationCoroutine).Method.Name);
		}else if(colorList.Count == 3){
			StartCoroutine(new Func<IEnumerator>(Switch3ColorAnimationCoroutine).Method.Name);
		}
		
	}

	/// <summary>
	/// Matches the sprite names the switch methods assign.
	/// </summary>
	public override string GetSpriteNameWithColor(int color)
	{
		return string.Format("block_{0}_double", color);
	}
	
	IEnumerator Switch2ColorAnimationCoroutine()
	{
		var time = 0.25f;
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (0, 0, 0), new Vector3 (12, 13, 0), time, sprite.gameObject));
		StartCoroutine (scaleFunc.Method.Name, TransformData<float>.Init (1, 0.75f, time, sprite.gameObject));
		yield return new WaitForSeconds (time);
		// Second half: sprite restarts at (-12, -13) and grows back to the centre while sprite2
		// moves from (12, 13) to (-12, -13) and shrinks.
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (-12, -13, 0), new Vector3 (0, 0, 0), time, sprite.gameObject));
		StartCoroutine (scaleFunc.Method.Name, TransformData<float>.Init (0.5f, 1, time, sprite.gameObject));
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (12, 13, 0), new Vector3 (-12, -13, 0), time, sprite2.gameObject));
		StartCoroutine (scaleFunc.Method.Name, TransformData<float>.Init (0.75f, 0.5f, time, sprite2.gameObject));
		
		// Runs right after the second-half moves start, without waiting, so the sprites are
		// renamed while they travel.
		Switch2Color();
	}

	IEnumerator Switch3ColorAnimationCoroutine()
	{
		var time = 0.25f;
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (0, 0, 0), new Vector3 (12, 13, 0), time, sprite.gameObject));
		StartCoroutine (scaleFunc.Method.Name, TransformData<float>.Init (1, 0.75f, time, sprite.gameObject));
		yield return new WaitForSeconds (time);
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (-12, -13, 0), new Vector3 (0, 0, 0), time, sprite.gameObject));
		StartCoroutine (scaleFunc.Method.Name, TransformData<float>.Init (0.5f, 1, time, sprite.gameObject));
		// sprite2 moves from (12, -13) to (-12, -13) while sprite3 moves from (12, 13) down to
		// (12, -13), shrinking.
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (12, -13, 0), new Vector3 (-12, -13, 0), time, sprite2.gameObject));
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (12, 13, 0), new Vector3 (12, -13, 0), time, sprite3.gameObject));
		StartCoroutine (scaleFunc.Method.Name, TransformData<float>.Init (0.75f, 0.5f, time, sprite3.gameObject));
		
		Switch3Color();
	}
}

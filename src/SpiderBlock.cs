/*
 * Fixed, splash-damaged obstacle block that counts hits toward a target read from its level option
 * and shakes nonstop once the count reaches it. Setting Option reads the target, a create count
 * and a weighted list of block names, and loads each name's block data into ticketMachine.
 * HitBlock and ResetProgress both change currentCount and then call DrawProgress, which recomputes
 * progress and starts the shake loop at 1 or more. The loop runs until progress drops below 1,
 * which ResetProgress brings about.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SpiderBlock : Block{

	public int maxCount;
	public int currentCount;
	public float progress;
	public float drawProgress;
	/// <summary>
	/// Weighted pool of block data with one entry per createBlockList item, each weighted by that
	/// item's ratio; Option fills it.
	/// </summary>
	public TicketMachine<RawBlockData> ticketMachine = new TicketMachine<RawBlockData>();
	public int blockCreateCount;
	public UISprite blockSprite;
	public List<TicketRatioData<string>> createBlockList;


	public override int Color
	{
		set
		{
			base.Color = value;
		}

		// Always reports -1, whatever colour was assigned.
		get{
			return -1;
		}
	}
	public override int HP{
		get{
			return 1;
		}
		set{
			base.HP = value;
		}
	}

	public override int Depth
	{
		set
		{
			// The depth is stored only when sprite exists; otherwise the assignment is dropped and
			// the getter keeps its old value.
			if (sprite != null)
			{
				sprite.depth = value * 10;
				depth = value;
			}
		}
		
		get
		{
			return depth;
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
	public override bool IsSplashDamaged
	{
		get
		{
			return true;
		}
	}

	public override object Option
	{
		set
		{
			option = value;
			var optionDic = (option as Dictionary<string, object>);
			currentCount = 0;
			progress = 0;
			// matchCount is the number of hits needed: with matchCount 3, three HitBlock calls
			// give progress 3/3 = 1.
			maxCount = Convert.ToInt32(optionDic["matchCount"]);
			blockCreateCount = Convert.ToInt32(optionDic["blockCreateCount"]);
			createBlockList = RenlavioJSON.Json.Deserialize<List<TicketRatioData<string>>>(optionDic["createBlockList"]);

			for (int i = 0; i < createBlockList.Count; i++){
				var blockName = createBlockList[i].item;
				var ratio = createBlockList[i].ratio;
				var blockData = BlockSet.Get(blockName);
				ticketMachine.AddItem(ratio, blockData);
			}

			if(createBlockList.Count == 1){

			}else{
				// With anything other than exactly one candidate block, the preview sprite is
				// blanked.
				blockSprite.spriteName = string.Empty;
			}

			// currentCount is 0 at this point, so progress becomes 0.
			DrawProgress();
		}

		get
		{
			return option;
		}
	}

	public override void HitBlock () {
		base.HitBlock ();
		currentCount += 1;
		DrawProgress ();
	}

	public void ResetProgress(){
		currentCount = 0;
		DrawProgress();
	}
	public void PlayThrowAnimation(){
		var data = TransformData<float>.Init(1f, 0.5f, 0.3f, blockContainer.gameObject, TransformMethod.Bounce);
		StartCoroutine(scaleFunc.Method.Name, data);
	}
	
	/// <summary>
	/// Shows the progress value on block.
	/// </summary>
	public void DrawProgress()
	{
		// Float division keeps partial progress, e.g. 2 hits of 3 give about 0.667 rather than 0.
		progress = (float)currentCount / (float)maxCount;

		if(progress >= 1){
			// Hands the coroutine's method name to the string overload of StartCoroutine.
			StartCoroutine(new Func<IEnumerator>(BlockBottleBrrrrAnimation).Method.Name);
		}
	}

	public void PlayShakeAnimation()
	{
		StartCoroutine(new Func<IEnumerator>(BlockShakeAnimation).Method.Name);
	}


	IEnumerator BlockBottleBrrrrAnimation()
	{
		float time = 0.05f;
		var objA = new Vector3 (-1, 0, 0);
		var objB = new Vector3 (1, 0, 0);
		// Rocks between x = -1 and x = 1 every 0.05 s, rechecking progress each cycle so
		// ResetProgress ends the loop.
		while (progress >= 1) {
			StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (objA, objB, time, gameObject));
			yield return new WaitForSeconds (time);
			StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (objB, objA, time, gameObject));
			yield return new WaitForSeconds (time);
		}
		yield return null;
		// Snaps back to the origin so the last move leaves no offset.
		this.transform.localPosition = Vector3.zero;
	}

	IEnumerator BlockShakeAnimation()
	{
		float time = 0.05f;
		// Four 0.05 s moves between x = -2 and x = 2 make one fixed 0.2 s shake.
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (-2, 0, 0), new Vector3 (2, 0, 0), time, gameObject));
		yield return new WaitForSeconds (time);
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (2, 0, 0), new Vector3 (-2, 0, 0), time, gameObject));
		yield return new WaitForSeconds (time);
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (-2, 0, 0), new Vector3 (2, 0, 0), time, gameObject));
		yield return new WaitForSeconds (time);
		StartCoroutine (moveLocalFunc.Method.Name, TransformData<Vector3>.Init (new Vector3 (2, 0, 0), new Vector3 (-2, 0, 0), time, gameObject));
		yield return new WaitForSeconds (time);
		yield return null;
		this.transform.localPosition = Vector3.zero;
	}
}

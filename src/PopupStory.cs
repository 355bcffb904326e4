/*
 * Animates a story popup in a fixed sequence chained through tween-finished callbacks: it slides
 * up from below to the centre, grows from 30% to full size, fades its labels in one after another,
 * waits, then shrinks and slides off the top. Each step names the next method as a
 * callWhenFinished string with this GameObject as receiver, so the private method names must match
 * those strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupStory : PopupBase
{
	public UITexture bgTexture;
	public List<UILabel> storyLabelList;
	private int showingLabelCount;
	private float scaleTime;
	private Vector3 smallerScale;
	public Vector3 initialOutPosition;
	private Vector3 moveOutPosition;
	
	protected override void InitPopup()
	{
		base.InitPopup();
		moveTime = 1.3f;
		scaleTime = 0.7f;
		smallerScale = new Vector3(0.3f, 0.3f, 1);

		Vector2 tWindowSize = Utility.WindowSize;
		
		// The inspector value is kept unless both x and y are zero, in which case the popup starts
		// one window height below centre.
		if (initialOutPosition.x == 0 && initialOutPosition.y == 0)
		{
			initialOutPosition = new Vector3(0, tWindowSize.y * -1, 0);
		}
		moveOutPosition = new Vector3(0, tWindowSize.y * 1, 0);
		
		popupObject.transform.localScale = smallerScale;
		popupObject.transform.localPosition = initialOutPosition;
	}
	
	public void setData(TicketData _data)
	{
	}
	
	public override void MoveIn()
	{
		base.MoveIn();
		// Slide time is moveTime minus scaleTime, 1.3 - 0.7 = 0.6 s, so slide plus grow together
		// last 1.3 s.
		TweenPosition tTween = TweenPosition.Begin(popupObject, moveTime-scaleTime, Vector3.zero);
		tTween.method = UITweener.Method.EaseOut;
		tTween.steeperCurves = true;
		
		tTween.callWhenFinished = "moveInEnded";
		tTween.eventReceiver = gameObject;
	}
	
	private void moveInEnded()
	{
		// Starts at -1 because textAppear pre-increments before indexing, so the first label shown
		// is index 0.
		showingLabelCount = -1;
		TweenScale tScale = TweenScale.Begin(popupObject, scaleTime, Vector3.one);
		tScale.method = UITweener.Method.EaseOut;
		tScale.callWhenFinished = "textAppear";
		tScale.eventReceiver = gameObject;
	}
	
	private void textAppear()
	{
		string tFunction = "endStoryPopup";
		if(++showingLabelCount < storyLabelList.Count)
		{
			UILabel tLabel = storyLabelList[showingLabelCount];
			TweenAlpha tTween = TweenAlpha.Begin(tLabel.gameObject, 0.3f, 1, 0);
			tTween.callWhenFinished = "textAppear";
			tTween.eventReceiver = gameObject;
		}
		else
		{
			// The IsInvoking check keeps a repeated call from scheduling the close twice; with an
			// empty label list this branch runs at once.
			if(!IsInvoking(tFunction))
			{
				Invoke(tFunction, 1.9f);
			}
		}
	}
	
	private void endStoryPopup()
	{
		MoveOut(true);
	}
	
	public override void MoveOut(bool _destroy)
	{
		base.MoveOut(_destroy);
		
		TweenScale tScale = TweenScale.Begin(popupObject, scaleTime, smallerScale);
		tScale.method = UITweener.Method.EaseOut;
		tScale.callWhenFinished = "smallerEnded";
		tScale.eventReceiver = gameObject;
	}
	
	private void smallerEnded()
	{
		TweenPosition tTween = TweenPosition.Begin(popupObject, moveTime-scaleTime, moveOutPosition);
		tTween.method = UITweener.Method.EaseIn;
		tTween.steeperCurves = true;
	}
}

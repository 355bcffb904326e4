/*
 * Matchable colored block whose score, shown on an optional label, grows through SplashAffect and
 * Grow and resets through DecreaseScore. Score changes apply only when BlockManager's
 * missionColorHashSet contains the block's color. Each increase pulses the label's scale and sends
 * NormalBlock_Score_Increased. splashAffectSkipCount links both paths: a splash increase clears
 * it, and DecreaseScore counts it down, resetting the score only once it is zero or below.
 * PlayDecayAnimation swaps to decay sprites, drops the block downward, announces Block_Decay_End
 * and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class NormalBlock : Block
{
  public UILabel scoreLabel;
  public Color[] scoreLabelEffectColor;

  public int splashAffectSkipCount = 0;
  public override bool IsMatchable{get{return true;}}
  
  public override int Color
  {
    get { return color; }
    set
    {
      color = value;
      sprite.spriteName = GetSpriteNameWithColor(color);
      if (scoreLabel != null)
      {
	// The color index selects the label's outline color; a negative or out-of-range index leaves
	// the previous effectColor.
	if (color >= 0 && color < scoreLabelEffectColor.Length)
	  scoreLabel.effectColor = scoreLabelEffectColor[color];
      }
    }
  }

  public override int Score
  {
    get { return score; }
    set
    {
      score = value;
      // Score is clamped to at least 1, and a score of 1 shows an empty label, so only values of 2
      // or more are visible.
      if (score <= 1) score = 1;

      if (scoreLabel != null)
      {
	if (score <= 1)
	  scoreLabel.text = string.Empty;
	else
	  scoreLabel.text = "" + score;
      }
    }
  }

  public override int Depth
  {
    get { return depth; }
    set
    {
      if(sprite != null)
      {
        // Assigning a depth also reactivates the sprite and label, and without a sprite the new
        // depth is not stored at all. The label always draws one above the sprite, e.g. depth 4
        // gives 40 and 41.
        if(!sprite.gameObject.activeSelf) sprite.gameObject.SetActive(true);
        sprite.depth = value * 10;
        depth = value;
        
        if(scoreLabel != null)
        {
          if(!scoreLabel.gameObject.activeSelf) scoreLabel.gameObject.SetActive(true);
          scoreLabel.depth = sprite.depth + 1;
        }
      }
    }
  }

  public override bool IsInfected { get { return true; } }

  public override void SplashAffect()
  {
    // A splash adds 1 and clears splashAffectSkipCount, while Grow adds count but keeps the skip
    // count.
    IncreaseScore(1, true);
  }

  public override void Grow(int count)
  {
    IncreaseScore(count, false);
  }

  public int IncreaseScore(int addScore, bool resetSkipCount = true)
  {
    // Blocks whose color is not a mission color keep their score and send nothing; the current
    // Score is returned either way.
    if(SceneSingleton<BlockManager>.Instance.missionColorHashSet.Contains(Color))
    {
      Score += addScore;
      // Started by its method name and never stopped here, so each increase starts another pulse
      // even while one is running.
      StartCoroutine(new Func<IEnumerator>(ScoreScaleUpDownCoroutine).Method.Name);
      
      Dictionary<string, object> userInfo = new Dictionary<string, object>();
      userInfo.Add("block", this);
      SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.NormalBlock_Score_Increased, userInfo);
      
      if(resetSkipCount)
      {
	splashAffectSkipCount = 0;
      }
    }
    return Score;
  }
  
  public int DecreaseScore()
  {
    if(SceneSingleton<BlockManager>.Instance.missionColorHashSet.Contains(color))
    {
      // Example: with a skip count of 2, this call and the next keep the score (leaving 1, then
      // 0), and the third resets it to 1 (leaving -1).
      if(splashAffectSkipCount <= 0)
      { 
	Score = 1;
      }
      splashAffectSkipCount--;
    }
    return Score;
  }
  
  public override void PlayDecayAnimation()
  {
    // Stopping by name first restarts the sequence instead of running two copies.
    StopCoroutine(new Func<IEnumerator>(DecayAnimationCoroutine).Method.Name);
    StartCoroutine(new Func<IEnumerator>(DecayAnimationCoroutine).Method.Name);
  }

  public static Color GetColor(int color)
  {
    // Maps color indices 0 to 5 to fixed tints; any other index, including -1, returns white.
    if (color == 0)
      return new Color(255 / 255f, 102 / 255f, 102 / 255f);//빨
    else if (color == 1)
      return new Color(000f / 255f, 255f / 255f, 000f / 255f);//초
    else if (color == 2)
      return new Color(0f, 0.5f, 1f);//파
    else if (color == 3)
      return new Color(1f, 0.5f, 0f);//주
    else if (color == 4)
      return new Color(255f / 255f, 204f / 255f, 000f / 255f);//노
    else if (color == 5)
      return new Color(0.7f, 0.1f, 0.9f);//보

    return UnityEngine.Color.white;
  }

  public override string GetSpriteNameWithColor(int color)
  {
    // Example: color 2 gives block_2, and the decay frames append _decay and _decay_1 to the same
    // base.
    return string.Format("block_{0}", color);
  }

  private void On_GameManager_Turn_End(Notification notification)
  {
  }

  IEnumerator DecayAnimationCoroutine()
  {
    yield return new WaitForSeconds(0.2f);

    sprite.spriteName = "block_" + Color + "_decay";

    yield return new WaitForSeconds(0.2f);

    sprite.spriteName = "block_" + Color + "_decay_1";

    float accumTime = 0;
    Vector3 localPosition = transform.localPosition;
    // For half a second the block falls in local space, starting at 900 units per second and
    // speeding up by 1000 per second of elapsed time, so it reaches about 1400 by the end.
    while (accumTime < 0.5f)
    {
      accumTime += Time.deltaTime;
      localPosition += -(Vector3.up * (900 + accumTime * 1000) * Time.deltaTime);
      transform.localPosition = localPosition;
      yield return null;
    }

    Dictionary<string, object> userInfo = new Dictionary<string, object>();
    userInfo.Add("block", this);

    // The notification goes out before Destroy, so listeners still receive the block.
    SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Decay_End, userInfo);

    Destroy();
  }

  protected virtual IEnumerator ScoreScaleUpDownCoroutine()
  {
    // The label grows from 0.6 to 1.5 in 0.1 seconds, holds for 0.1 seconds, then settles back to
    // 1.
    yield return StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(0.6f, 1.5f, 0.1f, scoreLabel.gameObject));
    yield return new WaitForSeconds(0.1f);
    yield return StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(1.5f, 1f, 0.1f, scoreLabel.gameObject));
  }
}

/*
 * Monster block that also blocks explosions and draws a shield sprite. Its Depth setter repeats
 * the base layering but puts the shield at d+1, pushing the HP background and label up one step
 * each.
 */
using UnityEngine;

public class MonsterShieldBlock : MonsterBlock
{
  public UISprite shieldSprite;
  public override bool IsBlockedExplosion{get{return true;}}
  public override int Depth
  {
    set
    {
      int d = value * 10;
      sprite.depth = d;
      face_hit.depth = d;
      face_default.depth = d;
      face_groggy.depth = d;

      wingLSprite.depth = d - 1;
      wingRSprite.depth = d - 1;

      tear_l.depth = d + 1;
      tear_r.depth = d + 2;

      shieldSprite.depth = d + 1;
      hpBackgroundSprite.depth = d + 2;
      hpFrontLabel.depth = d + 3;

      depth = value;

      body.SetActive(false);
      body.SetActive(true);
    }
  }
}

/*
 * Fixed obstacle block that tracks hit points, shows them on a label and drives an Animator from
 * notifications. The HP setter records the largest value ever assigned as maxhp, so HitBlock can
 * give the animator a remaining-HP ratio; HitBlock then sends Block_Damaged with the block in
 * userInfo. OnEnable subscribes four handlers and OnDisable removes them, so the block reacts to
 * aiming and attack-effect messages only while enabled. Aiming messages switch between a targeting
 * and an idle animation. An attack effect aimed at this block starts a short bounce through
 * moveLocalFunc along the effect's direction.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class MonsterBlock : Block
{
  public Animator animator;
  public GameObject body;
  public UISprite hpBackgroundSprite;
  public UILabel hpFrontLabel;
  public UISprite face_hit;
  public UISprite face_default;
  public UISprite face_groggy;

  public UISprite tear_l;
  public UISprite tear_r;

  public UISprite wingLSprite;
  public UISprite wingRSprite;

  public int randColorForM5 = -1;
  /// <summary>
  /// Largest HP ever assigned through the HP setter; it starts at -1, so any non-negative first
  /// assignment replaces it through Mathf.Max.
  /// </summary>
  int maxhp = -1;
  /// <summary>
  /// The HP setter sets this equal to hp, but HitBlock does not touch it, so after hits it still
  /// holds the last assigned value unless PreHP overwrites it.
  /// </summary>
  int preHP = -1000;

  public override int Color
  {
    get { return color; }
    set
    {
      color = value;
      // Deactivating and reactivating body makes Unity run its disable and enable callbacks again,
      // so its children refresh against the new value.
      body.SetActive(false);
      body.SetActive(true);
    }
  }

  public override int Depth
  {
    set
    {
      // Each logical depth gets a band of 10 draw depths: wings at d-1 sit behind the face and
      // body sprites at d. Example: depth 3 gives wings 29, body 30, tear_l and HP background 31,
      // tear_r and label 32.
      int d = value * 10;
      sprite.depth = d;
      face_hit.depth = d;
      face_default.depth = d;
      face_groggy.depth = d;

	  wingLSprite.depth = d - 1;
      wingRSprite.depth = d - 1;

      tear_l.depth = d + 1;
      tear_r.depth = d + 2;

      hpBackgroundSprite.depth = d + 1;
      hpFrontLabel.depth = d + 2;

      depth = value;

      body.SetActive(false);
      body.SetActive(true);
    }
  }

  public override bool IsPassOtherBlocks {  get { return true; } }
  public override bool IsFixed{ get { return true; } }
  public override bool IsObstacle { get { return true; } }

  public override int HP
  {
    get { return hp; }
    set
    {
      hp = value;
      preHP = hp;

      // HP can only raise maxhp, never lower it: setting 5 and then 3 leaves maxhp at 5, so
      // HitBlock's ratio is measured against the largest HP ever set.
      maxhp = Mathf.Max(hp, maxhp);

      // Shows the HP badge at full opacity on every assignment, reversing any earlier hide or
      // fade.
      hpBackgroundSprite.gameObject.SetActive(true);
      hpFrontLabel.gameObject.SetActive(true);
      hpBackgroundSprite.alpha = 1;
      hpFrontLabel.alpha = 1;
      hpFrontLabel.text = "" + hp;
    }
  }

  public int PreHP
  {
    get { return preHP; }
    set { preHP = value; }
  }

  public override void OnEnable()
  {
    base.OnEnable();

    SceneSingleton<NotificationCenter>.Instance.AddObserver(On_AimingManager_TotalExplosiveArea, Message.AimingManager_TotalExplosiveArea);
    SceneSingleton<NotificationCenter>.Instance.AddObserver(On_GameManager_BombBlockAiming_End, Message.GameManager_BombBlockAiming_End);
    SceneSingleton<NotificationCenter>.Instance.AddObserver(On_GameManager_BombBlockAiming_Cancel, Message.GameManager_BombBlockAiming_Cancel);
    SceneSingleton<NotificationCenter>.Instance.AddObserver(On_UIBlockAttackMonsterEffect_Move_End, Message.UIBlockAttackMonsterBlockEffect_Move_End);
  }

  public override void OnDisable()
  {
    base.OnDisable();
    if (SceneSingleton<NotificationCenter>.Instance != null)
    {
      SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_AimingManager_TotalExplosiveArea);
      SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_GameManager_BombBlockAiming_End);
      SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_GameManager_BombBlockAiming_Cancel);
      SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_UIBlockAttackMonsterEffect_Move_End);
    }
  }

  public override void HitBlock()
  {
    // Decrements the field directly, so maxhp and preHP stay unchanged by a hit.
    hp--;

    // Example: maxhp 5 and hp now 3 gives HPFloat 0.6 and HPInt 3 for the animator.
    float ratio = (float)hp / (float)maxhp;
    animator.SetFloat("HPFloat", ratio);
    animator.SetInteger("HPInt", hp);

    hpBackgroundSprite.gameObject.SetActive(true);
    hpFrontLabel.gameObject.SetActive(true);
    hpBackgroundSprite.alpha = 1;
    hpFrontLabel.alpha = 1;
    hpFrontLabel.text = "" + hp;

    Dictionary<string, object> userInfo = new Dictionary<string, object>();
    userInfo.Add("block", this);
    SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Damaged, userInfo);
  }

  void On_AimingManager_TotalExplosiveArea(Notification notification)
  {
    // Both keys must be present with exactly these types, or the casts throw; the tile list is not
    // used further here.
    List<Tile> totalExplosiveTileList = (List<Tile>)notification.userInfo["totalExplosiveTileList"];
    HashSet<Block> hitMonsterHashSet = (HashSet<Block>)notification.userInfo["monsterBlockHashSet"];

    // Blocks in the hit set play targeting. All others go back to idle, but Play is only called
    // when they are not already in idle.
    if (hitMonsterHashSet.Contains(this))
    {
      animator.Play("targeting");
    }
    else
    {
      if (!animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
      {
	animator.Play("idle");
      }
    }
  }

  void On_GameManager_BombBlockAiming_Cancel(Notification notification)
  {
    // Cancel and End both return the block to idle, undoing any targeting pose left from aiming.
    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
    {
      animator.Play("idle");
    }
  }

  void On_GameManager_BombBlockAiming_End(Notification notification)
  {
    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
    {
      animator.Play("idle");
    }
  }

  void On_UIBlockAttackMonsterEffect_Move_End(Notification notification)
  {
    // The cast throws if the key is missing; a null effect is then skipped by the check below.
    UIBlockAttackMonsterBlockEffect uiBlockAttackMonsterEffect = (UIBlockAttackMonsterBlockEffect)notification.userInfo["uiBlockAttackMonsterBlockEffect"];

    // 내가 공격당했으면..
    if (uiBlockAttackMonsterEffect != null && uiBlockAttackMonsterEffect.monsterBlock == this)
    {
      Vector3 normalizedDir = uiBlockAttackMonsterEffect.dir;
      // Normalizing makes the push always 16 units long, whatever the length of the effect's dir.
      normalizedDir = normalizedDir.normalized;
      Vector3 moveDir = normalizedDir;
      Vector3 srs = Vector3.zero;
      Vector3 des = moveDir * 16f;
      // StartCoroutine cannot run on an inactive object, so the bounce plays only when the object
      // is active. Stopping first keeps a second hit from running two moves at once.
      if (gameObject.activeSelf)
      {
	StopCoroutine(moveLocalFunc.Method.Name);
	// Moves from Vector3.zero to des over 0.1 seconds using the Bounce method.
	StartCoroutine(moveLocalFunc.Method.Name, TransformData<Vector3>.Init(srs, des, 0.1f, TransformMethod.Bounce));
      }
    }
  }
}

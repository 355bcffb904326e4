/*
 * A bird-in-a-nest obstacle block that is fixed in place, takes splash damage and shows either an
 * idle sprite group or a flying sprite group. PlayRisingAnimation hides the nest, lifts the bird
 * and keeps it hovering, with the fly sound playing. PlayFlyToTileAnimation first stops every
 * coroutine on this behaviour, ending that hover. It then flies the bird to a tile on a bouncing
 * arc, restores the idle look, stops the sound and posts BirdBlock_Fly_Finish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BirdBlock : Block {
    public UISprite nestSprite;
    public UISprite ani0BackSprite;
    public UISprite ani0Head1Sprite;
    public UISprite ani0Head2Sprite;
    public UISprite ani0ZZZ1Sprite;
    public UISprite ani0ZZZ2Sprite;
    public UISprite ani0ZZZ3Sprite;
    public UISprite ani1BackSprite;
    public UISprite ani1Eye1Sprite;
    public UISprite ani1Eye2Sprite;
    public UISprite ani1WingLSprite;
    public UISprite ani1WingRSprite;
    public UISprite ani1FeetLSprite;
    public UISprite ani1FeetRSprite;
    public UISprite ani1Beak1Sprite;
    public UISprite ani1Beak2Sprite;

    public GameObject idleAnimationObj;
    public GameObject flyAnimationObj;


    public override int Color {
        get { return -1; }
        set { color = -1; }
    }

    /// <summary>
    /// The setter ignores its value and keeps hp at 1, so even HitBlock's HP -= 1 writes 1 back and
    /// the bird never loses its hit point this way.
    /// </summary>
    public override int HP {
        get { return hp; }
        set { hp = 1; }
    }

    // 폭발시 데미지를 받는가
    public override bool IsSplashDamaged {
        get {
            return true;
        }
    }

    // 고정인가
    public override bool IsFixed {
        get {
            return true;
        }
    }

    // 장애물인가 (맞으면 폭발로 없어짐)
    public override bool IsObstacle {
        get {
            return true;
        }
    }

    public override int HomingScore {
        get {
            return 98;
        }
    }

    public override bool IsPassOtherBlocks {
        get {
            return true;
        }
    }

    /// <summary>
    /// Each Depth step reserves ten sprite depths: at Depth 4 the nest is at 40, the backs at 41,
    /// heads and eyes at 42, and the ZZZ, wings, feet and beaks at 43. Both sprite groups share
    /// these slots, and nothing changes when sprite is null.
    /// </summary>
    public override int Depth {
        get {
            return depth;
        }
        set {
            if (sprite != null) {
                depth = value;

                sprite.depth = value * 10;

                int startDepth = value * 10;
                nestSprite.depth = startDepth;
                ani0BackSprite.depth = startDepth + 1;
                ani0Head1Sprite.depth = startDepth + 2;
                ani0Head2Sprite.depth = startDepth + 2;
                ani0ZZZ1Sprite.depth = startDepth + 3;
                ani0ZZZ2Sprite.depth = startDepth + 3;
                ani0ZZZ3Sprite.depth = startDepth + 3;

                ani1BackSprite.depth = startDepth + 1;
                ani1Eye1Sprite.depth = startDepth + 2;
                ani1Eye2Sprite.depth = startDepth + 2;
                ani1WingLSprite.depth = startDepth + 3;
                ani1WingRSprite.depth = startDepth + 3;
                ani1FeetLSprite.depth = startDepth + 3;
                ani1FeetRSprite.depth = startDepth + 3;
                ani1Beak1Sprite.depth = startDepth + 3;
                ani1Beak2Sprite.depth = startDepth + 3;
            }
        }
    }

    public void PlayRisingAnimation() {
        StartCoroutine("RisingAnimationCoroutine");
    }

    public void PlayFlyToTileAnimation(Tile tile) {
        // 생성중 애니메이션 끝나기 전에 움직이도록 처리하기 위해 강제로 정지해준다.
        this.StopAllCoroutines();

        // StopAllCoroutines in the line above also ends the hover moves started inside the rising
        // coroutine, because they run on this same behaviour.
        StartCoroutine("FlyToTileAnimationCoroutine", tile);
    }

    private IEnumerator RisingAnimationCoroutine() {
        this.nestSprite.alpha = 0f;

        Vector3 current;
        Vector3 target;
        current = transform.localPosition;
        // Integer Random.Range excludes its upper bound, so the rise is 80 up and -20 to 19
        // sideways over 0.5 s.
        target = transform.localPosition + new Vector3(UnityEngine.Random.Range(-20, 20), 80, 0);
        this.idleAnimationObj.SetActive(false);
        this.flyAnimationObj.SetActive(true);
        StartCoroutine(TMoveLocalCoroutine(TransformData<Vector3>.Init(current, target, 0.5f)));
        yield return new WaitForSeconds(0.5f);
        current = transform.localPosition;

        // Each hover target is picked within ±20 on x and y of the spot reached after rising, not
        // of the current spot, so repeated moves cannot drift away.
        float randomPosition = 20;
        var originPosition = current;
        // idle animation

        SoundManager.PlayGameSceneSound(EGameSceneSound.ObstacleBirdFly, true);

        // This never ends on its own. A new 0.3–0.5 s move starts each time the previous one's
        // duration passes, until PlayFlyToTileAnimation or OnDisable stops all coroutines.
        while (true) {
            var time = UnityEngine.Random.Range(0.3f, 0.5f);
            current = transform.localPosition;
            target = originPosition + new Vector3(UnityEngine.Random.Range(-randomPosition, randomPosition), UnityEngine.Random.Range(-randomPosition, randomPosition), 0);
            StartCoroutine(TMoveLocalCoroutine(TransformData<Vector3>.Init(current, target, time)));
            yield return new WaitForSeconds(time);
        }
    }

    private IEnumerator FlyToTileAnimationCoroutine(object obj) {
        Tile targetTile = (Tile)obj;

        Vector3 current = transform.localPosition;
        Vector3 target = targetTile.transform.localPosition;
        float distance = Vector3.Distance(current, target);
        // Mathf.Lerp clamps its factor, so the flight takes 0.6 s at distance 0, 0.8 s at 150 and
        // 1 s at 300 or more.
        float time = Mathf.Lerp(0.6f, 1f, distance / 300f);

        // 집!
        StartCoroutine(TMoveLocalCoroutine(TransformData<Vector3>.Init(current, target, time)));
        // This runs alongside the straight move for the same time, adding a relative upward offset
        // toward 100 that is shaped by TransformMethod.Bounce.
        StartCoroutine(TMoveLocalRelativeCoroutine(TransformData<Vector3>.Init(Vector3.zero, Vector3.up * 100, time, TransformMethod.Bounce)));

        yield return new WaitForSeconds(time);

        this.idleAnimationObj.SetActive(true);
        this.flyAnimationObj.SetActive(false);
        this.nestSprite.alpha = 1f;

        SoundManager.StopGameSceneSound(EGameSceneSound.ObstacleBirdFly);

        // Listeners hear about the landing one frame after the idle look is restored, and the
        // payload carries both the tile and this block.
        yield return null;

        var userInfo = new Dictionary<string, object>();
        userInfo.Add("targetTile", targetTile);
        userInfo.Add("birdBlock", this);
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BirdBlock_Fly_Finish, userInfo);
    }
}

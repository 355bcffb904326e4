/*
 * Plays particle effects around a bomb: a compression, where small sprites gather into a shrinking
 * circle, or an explosion, where bubbles fly out of a growing, fading circle. OnEnable fills
 * energeSprites with pooled copies of the EffectManager's sprite prefab. Each Play method stops
 * the other animation before starting its own. When the animation ends, Destroy returns every
 * sprite and then this object to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombPostExplosiveEffect : TransformBehaviour
{
    public int effectSpriteCount = 20;
    public float compressionTime = 0.5f;
    public float explosionTime = 0.3f;
    public int compressionCircleSize = 240;
    public int explosionCircleSize = 260;

    private UISprite effectSprite;
    public UISprite circleSprite;
    public UISprite[] energeSprites;

    public GameObject effectBody;

    protected new void Awake()
    {
        base.Awake();

        // The particle template comes from the scene's EffectManager, so that manager must exist
        // when this object wakes.
        effectSprite = SceneSingleton<EffectManager>.Instance.effectSpritePrefab;
    }

    void OnEnable()
    {
        // The array is created only when null or empty. Otherwise the existing array is refilled
        // with fresh pooled sprites, which Destroy returns at the end of each cycle.
        if (energeSprites == null || energeSprites.Length == 0)
        {
            energeSprites = new UISprite[effectSpriteCount];
        }

        for (int i = 0; i < effectSpriteCount; i++)
        {
            var newSprite = GameObjectPool.Instantiate<UISprite>(effectSprite.gameObject);
            newSprite.transform.parent = transform;
            newSprite.transform.localScale = Vector3.one;
            newSprite.transform.localPosition = Vector3.zero;

            energeSprites[i] = newSprite;
        }
    }

    public void PlayCompressAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(CompressionAnimationCoroutine());
    }

    public void PlayExplosionAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(ExplosionAnimationCoroutine());
    }

    public void Destroy()
    {
        for (int i = 0; i < energeSprites.Length; i++)
        {
            GameObjectPool.Destroy(energeSprites[i].gameObject);
        }

        GameObjectPool.Destroy(gameObject);
    }

    private IEnumerator CompressionAnimationCoroutine()
    {
        StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(1f, 0.1f, compressionTime, circleSprite.gameObject, TransformMethod.EaseIn));
        StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(0f, 1f, 0.1f, circleSprite.gameObject, TransformMethod.EaseOut));

        // Particles start 30% to 60% of the circle width from the center, which is 72 to 144 units
        // at the default size of 240.
        circleSprite.width = compressionCircleSize;
        circleSprite.height = compressionCircleSize;

        float minDistance = circleSprite.width * 0.3f;
        float maxDistance = circleSprite.width * 0.6f;

        SoundManager.PlayGameSceneSound(EGameSceneSound.ExplosiveCompress);

        for (int i = 0; i < energeSprites.Length; i++)
        {
            var sprite = energeSprites[i];
            sprite.spriteName = "ani_grow_circle";
            sprite.transform.localPosition = Vector3.zero;
            // Rotating first and then moving along the sprite's right vector places it at a random
            // angle around the center.
            sprite.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(0f, 360f));

            float distance = UnityEngine.Random.Range(minDistance, maxDistance);
            sprite.transform.localPosition += sprite.transform.right * distance;

            // Each particle reaches the center in 70% to 100% of compressionTime, 0.35 to 0.5 s by
            // default, so all arrive before the destroy wait ends.
            float time = UnityEngine.Random.Range(0.7f, 1f);
            StartCoroutine(moveLocalFunc.Method.Name, TransformData<Vector3>.Init(sprite.transform.localPosition, Vector3.zero, compressionTime * time, sprite.gameObject));

            float sourceScale = UnityEngine.Random.Range(1f, 1.1f);
            float targetScale = UnityEngine.Random.Range(0.5f, 0.7f);
            StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(sourceScale, targetScale, compressionTime * time, sprite.gameObject));

            StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(0f, 1f, 0.1f, sprite.gameObject, TransformMethod.EaseOut));

            // Width is an integer from 10 to 23, and height is 50% to 100% of it, truncated. A
            // width of 20 with a factor of 0.75 gives a height of 15.
            sprite.width = UnityEngine.Random.Range(10, 24);
            sprite.height = (int)(sprite.width * UnityEngine.Random.Range(0.5f, 1f));
        }

        yield return new WaitForSeconds(compressionTime);

        Destroy();
    }

    private IEnumerator ExplosionAnimationCoroutine()
    {
        StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(0.1f, 1f, explosionTime, circleSprite.gameObject, TransformMethod.EaseOut));
        // Circle alpha is tweened from 4 down to 0.1 while the circle grows from 0.1 to full
        // scale.
        StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(4f, 0.1f, explosionTime, circleSprite.gameObject, TransformMethod.EaseOut));

        circleSprite.width = explosionCircleSize;
        circleSprite.height = explosionCircleSize;

        // Burst distances are taken from compressionCircleSize: 24 to 144 units at the default of
        // 240.
        float minDistance = compressionCircleSize * 0.1f;
        float maxDistance = compressionCircleSize * 0.6f;

        for (int i = 0; i < energeSprites.Length; i++)
        {
            var sprite = energeSprites[i];
            sprite.spriteName = "ani_boom_bubble_0";
            sprite.transform.localPosition = Vector3.zero;
            sprite.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(0f, 360f));

            float distance = UnityEngine.Random.Range(minDistance, maxDistance);
            sprite.transform.localPosition += sprite.transform.right * distance;

            float time = UnityEngine.Random.Range(0.5f, 1.5f);
            // Particles travel outward from the center over 50% to 150% of explosionTime (0.15 to
            // 0.45 s), while drifting up 0.8 units over three times explosionTime.
            StartCoroutine(moveLocalFunc.Method.Name, TransformData<Vector3>.Init(Vector3.zero, sprite.transform.localPosition, explosionTime * time, sprite.gameObject));
            StartCoroutine(moveLocalRelativeFunc.Method.Name, TransformData<Vector3>.Init(Vector3.zero, Vector3.up * 0.8f, explosionTime * 3, sprite.gameObject, TransformMethod.EaseIn));

            float sourceScale = UnityEngine.Random.Range(0.5f, 0.7f);
            float targetScale = UnityEngine.Random.Range(1f, 1.1f);
            StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(sourceScale, targetScale, compressionTime * time, sprite.gameObject));

            // Alpha runs from 0 to 1.5 over one to three times explosionTime, so the slowest tween
            // ends at 0.9 s by default.
            float alphaTime = UnityEngine.Random.Range(1f, 3f);
            StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(0f, 1.5f, explosionTime * alphaTime, sprite.gameObject, TransformMethod.Bounce));

            sprite.width = UnityEngine.Random.Range(15, 30);
            sprite.height = sprite.width;
        }

        // The three waits total three times explosionTime, matching the longest alpha tween and
        // the upward drift before Destroy.
        yield return new WaitForSeconds(explosionTime);
        yield return new WaitForSeconds(explosionTime);
        yield return new WaitForSeconds(explosionTime);

        Destroy();
    }
}

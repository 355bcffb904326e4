/*
 * Flies a pooled block sprite from an origin to a target position in local space and announces the
 * flight through the NotificationCenter. A caller first fills it with Set (positions and type) and
 * one of the SetBlock overloads (block data and sprite). It then calls Play, PlayStraight or
 * PlayLikeRocket, each of which restarts its own coroutine by name and returns animationTime.
 * Every coroutine packs the same block data into a userInfo dictionary, sends
 * UIBlockThrowEffect_Move_Start before moving and UIBlockThrowEffect_Move_End on arrival, then
 * passes the object to GameObjectPool.Destroy. OnEnable clears the block fields, so values from a
 * previous pooled use do not reach the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UIBlockThrowEffect : TransformBehaviour
{
    public UISprite sprite;
    public Vector3 originPosition;
    public Vector3 targetPosition;
    public string type;

    public Tile tile;
    public string blockName;
    public int hp;
    public int color;
    public object option;

    public TrailRenderer trail;
    public float animationTime;

    private RawBlockData rawBlockData;

	/// <summary>
	/// Looks up the trail once among this object and its children; OnEnable and the rocket flight
	/// use it without a null check.
	/// </summary>
	protected void Awake()
	{
		base.Awake();
		trail = GetComponentInChildren<TrailRenderer>();
	}

    /// <summary>
    /// Runs on each reactivation of the pooled object. The defaults are hp 1, color -1, and null
    /// for tile, option and rawBlockData, so a caller that skips SetBlock sends these values in its
    /// notifications.
    /// </summary>
    void OnEnable()
    {
        transform.localRotation = Quaternion.identity;
        sprite.color = Color.white;

        tile = null;
        blockName = string.Empty;
        hp = 1;
        color = -1;
        type = string.Empty;
        option = null;

        rawBlockData = null;

        trail.Reset(this);
        // The trail is re-enabled here because the rocket flight turns it off during its shake.
        trail.enabled = true;
    }

	/// <summary>
	/// Restores the 60x60 size, because two of the SetBlock overloads resize the sprite to
	/// Tile.width by Tile.height.
	/// </summary>
	void OnDisable()
	{
        sprite.width = 60;
        sprite.height = 60;
    }

    /// <summary>
    /// Only stores the values; nothing moves until one of the Play methods runs.
    /// </summary>
    public void Set(Vector3 originPosition, Vector3 targetPosition, string type)
    {
        this.originPosition = originPosition;
        this.targetPosition = targetPosition;
        this.type = type;
    }

    /// <summary>
    /// Unlike the other two overloads, this one leaves the sprite size unchanged. For "NormalBlock"
    /// the given spriteName is replaced by one built from the color, e.g. color 2 gives "block_2".
    /// </summary>
    public void SetBlock(Tile tile, string blockName, int hp, int color, string spriteName)
    {
        this.tile = tile;
        this.blockName = blockName;
        this.hp = hp;
        this.color = color;

        sprite.spriteName = spriteName;
        if (blockName == "NormalBlock")
            sprite.spriteName = string.Format("block_{0}", color);
    }

    /// <summary>
    /// Same as the overload above, but it also stores option and sizes the sprite to one tile.
    /// </summary>
    public void SetBlock(Tile tile, string blockName, int hp, int color, object option, string spriteName)
    {
        this.tile = tile;
        this.blockName = blockName;
        this.hp = hp;
        this.color = color;
        this.option = option;

        sprite.spriteName = spriteName;
        sprite.width = Tile.width;
        sprite.height = Tile.height;
        if (blockName == "NormalBlock")
            sprite.spriteName = string.Format("block_{0}", color);
    }

    /// <summary>
    /// Copies the block fields out of rawBlockData and also keeps the whole object, which every
    /// flight sends under the "rawBlockData" key.
    /// </summary>
    public void SetBlock(Tile tile, RawBlockData rawBlockData)
    {
        this.tile = tile;
        this.blockName = rawBlockData.Block;
        this.hp = rawBlockData.HP;
        this.color = rawBlockData.HP;
        this.option = rawBlockData.Option;

        this.rawBlockData = rawBlockData;

        sprite.spriteName = rawBlockData.spriteName;
        sprite.width = Tile.width;
        sprite.height = Tile.height;
        if(blockName == "NormalBlock")
            sprite.spriteName = string.Format("block_{0}", color);
    }

    /// <summary>
    /// Stopping by name before starting makes a second call restart the curved flight instead of
    /// running two at once.
    /// </summary>
    virtual public float Play()
    {
        System.Func<IEnumerator> moveFunc = MoveToTargetCoroutine;
        StopCoroutine(moveFunc.Method.Name);
        StartCoroutine(moveFunc.Method.Name);
        // StartCoroutine runs the coroutine up to its first yield before returning, so
        // animationTime already holds the newly computed flight time here.
        return animationTime;
    }

    /// <summary>
    /// Same restart pattern as Play, but it runs the straight eased flight.
    /// </summary>
    virtual public float PlayStraight()
    {
        System.Func<IEnumerator> func = MoveToTargetStraightCoroutine;
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
        return animationTime;
    }

    virtual public float PlayLikeRocket()
    {
        System.Func<IEnumerator> func = MoveToTargetLikeRocketCoroutine;
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
        // These lines run after the coroutine's first synchronous part, so the skill scale at the
        // start of the rocket flight was computed from the sprite width set before this resize.
        sprite.width = 60;
        sprite.height = 60;
        return animationTime;
    }

    /// <summary>
    /// One userInfo dictionary serves both the start and end notifications; "aniType" tells
    /// listeners which flight variant sent it.
    /// </summary>
    IEnumerator MoveToTargetCoroutine()
    {
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("uiBlockThrowEffect", this);
        userInfo.Add("tile", tile);
        userInfo.Add("blockName", blockName);
        userInfo.Add("hp", hp);
        userInfo.Add("color", color);
        userInfo.Add("type", type);
        userInfo.Add("option", option);
        userInfo.Add("aniType", "normal");
        userInfo.Add("rawBlockData", rawBlockData);

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockThrowEffect_Move_Start, userInfo);

        // Runs the shared scale pulse in parallel with the move and does not wait for it.
        StartCoroutine(scaleFunc.Method.Name, scaleTransformData);

        Vector3 dir = targetPosition - originPosition;
        float distance = dir.magnitude;
        // Duration is distance at 900 units per second plus 0.3 s, e.g. a 450-unit throw gives 0.5
        // + 0.3 = 0.8 s.
        float time = distance / 900.0f;
        time += 0.3f;

        animationTime = time;

        // Waiting for the curve move to finish makes Move_End fire only once the sprite is at
        // targetPosition.
        yield return StartCoroutine(
            moveLocalFuncWithCurveAnimation.Method.Name,
            TransformData<Vector3>.Init(
                originPosition,
                targetPosition,
                time
            )
        );

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockThrowEffect_Move_End, userInfo);
        GameObjectPool.Destroy(gameObject);
    }

    /// <summary>
    /// Same timing as the normal flight, but it moves along a straight line with EaseIn instead of
    /// the curve animation.
    /// </summary>
    IEnumerator MoveToTargetStraightCoroutine()
    {
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("uiBlockThrowEffect", this);
        userInfo.Add("tile", tile);
        userInfo.Add("blockName", blockName);
        userInfo.Add("hp", hp);
        userInfo.Add("color", color);
        userInfo.Add("type", type);
        userInfo.Add("option", option);
        userInfo.Add("aniType", "straight");
        userInfo.Add("rawBlockData", rawBlockData);

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockThrowEffect_Move_Start, userInfo);

        StartCoroutine(scaleFunc.Method.Name, scaleTransformData);

        Vector3 dir = targetPosition - originPosition;
        float distance = dir.magnitude;
        float time = distance / 900.0f;
        time += 0.3f;

        animationTime = time;

        yield return StartCoroutine(
            moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(
                originPosition,
                targetPosition,
                time, TransformMethod.EaseIn
            )
        );

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockThrowEffect_Move_End, userInfo);
        GameObjectPool.Destroy(gameObject);
    }

    /// <summary>
    /// Sequence: the block shakes in place while squashing and sinking, snaps back to origin, rises
    /// 1300 units, holds, drops from 1300 above the target onto it, then hides briefly before being
    /// pooled.
    /// </summary>
    IEnumerator MoveToTargetLikeRocketCoroutine()
    {
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("uiBlockThrowEffect", this);
        userInfo.Add("tile", tile);
        userInfo.Add("blockName", blockName);
        userInfo.Add("hp", hp);
        userInfo.Add("color", color);
        userInfo.Add("type", type);
        userInfo.Add("option", option);
        userInfo.Add("aniType", "rocket");
        userInfo.Add("rawBlockData", rawBlockData);

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockThrowEffect_Move_Start, userInfo);

        // Each half-shake lasts 0.03 s and a loop pass adds two of them. The loop therefore runs
        // nine passes (accumTime 0, 0.06, … 0.48, all below 0.5), about 0.54 s.
        float time = 0.03f;
        float accumTime = 0.0f;
        float maxTime = 0.5f;

        // Starts a skill throw at the skill sprite's size, e.g. a skill sprite 120 wide over a
        // block sprite 60 wide gives scale 2.
        if (type == "skill")
            transform.localScale = Vector3.one * ((float)SceneSingleton<CharacterActor>.Instance.spriteActiveSkill.width / (float)sprite.width);

        // The squash to (1.2, 0.5) and the 16-unit sink both take the same 0.5 s as the shake.
        StartCoroutine(scaleVector3Func.Method.Name, TransformData<Vector3>.Init(Vector3.one, new Vector3(1.2f, 0.5f, 1.0f), maxTime));
        StartCoroutine(
            moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(
                transform.localPosition,
                Vector3.down * 16.0f + transform.localPosition,
                maxTime
            )
        );

        // The trail is off only while the block shakes in place.
        trail.enabled = false;
        while (accumTime < maxTime)
        {
            // The amplitude grows linearly from 1 to 6 units, e.g. at accumTime 0.24 it is Lerp(1,
            // 6, 0.48) = 3.4.
            float shakeScale = Mathf.Lerp(1.0f, 6.0f, accumTime / maxTime);

            StartCoroutine(moveLocalRelativeFunc.Method.Name, TransformData<Vector3>.Init(Vector2.zero, Vector3.right * shakeScale, time, TransformMethod.Bounce));
            yield return new WaitForSeconds(time);

            accumTime += time;

            StartCoroutine(moveLocalRelativeFunc.Method.Name, TransformData<Vector3>.Init(Vector3.zero, Vector3.left * shakeScale, time, TransformMethod.Bounce));
            yield return new WaitForSeconds(time);

            accumTime += time;
        }

        trail.enabled = true;

        StartCoroutine(scaleVector3Func.Method.Name, TransformData<Vector3>.Init(new Vector3(1.2f, 0.5f, 1.0f), Vector3.one, 0.1f));

        // Once the block leaves, hides the character's skill touch effect, aura, active-skill
        // sprite and skill button.
        if (type == "skill")
        {
            SceneSingleton<CharacterActor>.Instance.ShowSkillTouchEffect(false);
            SceneSingleton<CharacterActor>.Instance.skillAuraEffect.gameObject.SetActive(false);
            SceneSingleton<CharacterActor>.Instance.spriteActiveSkill.alpha = 0;
            SceneSingleton<CharacterActor>.Instance.ShowSkillButton(false);
        }

        // Drops the sink offset and any skill scale, so the lift starts from originPosition at
        // normal scale.
        transform.localPosition = originPosition;
        transform.localScale = Vector3.one;

        // Only the rocket flight sends Move_Lift, between Move_Start and Move_End.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockThrowEffect_Move_Lift, userInfo);

        StartCoroutine(
            moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(
                transform.localPosition,
                transform.localPosition + Vector3.up * 1300.0f,
                0.3f,
                TransformMethod.EaseIn
            )
        );
        SoundManager.PlayGameSceneSound(EGameSceneSound.Skill_Block_Up);
        yield return new WaitForSeconds(0.3f);
        
        // After the 0.3 s rise, the block holds at the raised position for 0.5 s before the drop.
        yield return new WaitForSeconds(0.5f);

        // 낙하
        StartCoroutine(
            moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(
                targetPosition + Vector3.up * 1300.0f,
                targetPosition,
                0.2f
            )
        );

        SoundManager.PlayGameSceneSound(EGameSceneSound.Skill_Block_Down);
        yield return new WaitForSeconds(0.2f);

        SoundManager.PlayGameSceneSound(EGameSceneSound.CreateBomb);

        // Move_End is sent on landing, before the 0.15 s hidden pause.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockThrowEffect_Move_End, userInfo);
        // The sprite is hidden while a shortened trail plays out. The sprite and the 0.3 s trail
        // time are restored before pooling, so the next use starts visible.
        sprite.enabled = false;
        trail.time = 0.15f;
        yield return new WaitForSeconds(0.15f);
        sprite.enabled = true;
        trail.time = 0.3f;
        GameObjectPool.Destroy(gameObject);
    }

    /// <summary>
    /// A static scale pulse shared by every instance: 1.0 to 1.6 over 0.8 s. Its curve rises from 0
    /// to 1 at a quarter of the time and falls back to 0 at the end.
    /// </summary>
    static TransformData<float> scaleTransformData = new TransformData<float>(1.0f, 1.6f, 0.8f, new AnimationCurve(new Keyframe[]{
        new Keyframe(0.0f, 0.0f, 0.0f, 8.0f),
        new Keyframe(0.25f, 1.0f, 0.0f, 0.0f),
        new Keyframe(1.0f, 0.0f, 0.0f, 0.0f)
    }));
}

/*
 * Moves a collected block's sprite, with a colored trail, from its origin to a target and then
 * returns the object to GameObjectPool. OnEnable clears the identity fields so a reused pooled
 * object carries no values from its last flight, Set fills them and picks one of seven trails, and
 * a Play method starts the flight. Play sends start and end notifications, the end one carrying
 * the identity, target and final position; PlayWithoutNotificaiton sends none.
 * PlayStraightAnimation instead eases straight to the target with a bouncing scale and activates
 * the target on arrival.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBlockCollectEffect : TransformBehaviour 
{
	public string uid;
	public int color;
    public int score;

	public GameObject target;
	public Tile originTile;

	public UISprite sprite;
	public Vector3 originPosition;
	public Vector3 targetPosition;

    public string type;

	public TrailRenderer trail;
	public TrailRenderer trail_color_white;
	public TrailRenderer trail_color_red;
	public TrailRenderer trail_color_green;
	public TrailRenderer trail_color_blue;
	public TrailRenderer trail_color_purple;
	public TrailRenderer trail_color_orange;
	public TrailRenderer trail_color_yellow;

    protected new void Awake()
    {
        base.Awake();
        // This is the default trail until the eight-argument Set picks one; the seven-argument Set
        // enables a trail without changing this field.
        this.trail = this.trail_color_white;
    }

	void OnEnable()
	{
		this.uid = string.Empty;
		this.color = -1;
		this.score = 0;
		this.target = null;
		this.originTile = null;
	}

	public virtual void Set(string uid, int color, int score, Vector3 position, Vector3 targetPosition, GameObject target, string spriteName)
	{
		this.uid = uid;
		this.color = color;
		this.score = score;

		transform.localPosition = position;
		sprite.spriteName = spriteName;
		this.target = target;
		this.targetPosition = targetPosition;

		this.originPosition = position;

		TrailRenderer tmpTrail = null;

		// All trails are switched off first so only the chosen one ends enabled.
		this.trail_color_white.enabled = false;
		this.trail_color_red.enabled = false;
		this.trail_color_green.enabled = false;
		this.trail_color_blue.enabled = false;
        this.trail_color_purple.enabled = false;
        this.trail_color_orange.enabled = false;
        this.trail_color_yellow.enabled = false;

		// Color codes here are -1 or any unknown value for white, 0 red, 1 green, 2 blue, 3
		// orange, 4 yellow and 5 purple. The eight-argument overload maps some of these codes to
		// other trails.
		if(color == -1)
		{
			tmpTrail = this.trail_color_white;
		}
		else if(color == 0)
		{
			tmpTrail = this.trail_color_red;
		}
		else if(color == 1)
		{
			tmpTrail = this.trail_color_green;
		}
		else if(color == 2)
		{
			tmpTrail = this.trail_color_blue;
		}
        else if(color == 3)
        {
            tmpTrail = this.trail_color_orange;
        }
        else if(color == 4)
        {
            tmpTrail = this.trail_color_yellow;
        }
        else if(color == 5)
        {
            tmpTrail = this.trail_color_purple;
        }
		else
		{
			tmpTrail = this.trail_color_white;
		}

		if(tmpTrail != null)
		{
			tmpTrail.Reset(this);
			tmpTrail.enabled = true;
		}
	}

    public void Set(string uid, int color, int score, Vector3 position, Vector3 targetPosition, GameObject target, string spriteName, string type)
    {
        this.uid = uid;
        this.color = color;
        this.score = score;

        transform.localPosition = position;
        sprite.spriteName = spriteName;
        this.target = target;
        this.targetPosition = targetPosition;

        this.originPosition = position;
        this.type = type;

        this.trail_color_white.enabled = false;
        this.trail_color_red.enabled = false;
        this.trail_color_green.enabled = false;
        this.trail_color_blue.enabled = false;
        this.trail_color_purple.enabled = false;
        this.trail_color_orange.enabled = false;
        this.trail_color_yellow.enabled = false;

        // Here 1 is orange, 2 yellow, 3 green and 4 blue, unlike the seven-argument Set; -1, 0, 5
        // and unknown codes map the same way in both.
        if(color == -1)
        {
            this.trail = this.trail_color_white;
        }
        else if(color == 0)
        {
            this.trail = this.trail_color_red;
        }
        else if(color == 1)
        {
            this.trail = this.trail_color_orange;
        }
        else if(color == 2)
        {
            this.trail = this.trail_color_yellow;
        }
        else if(color == 3)
        {
            this.trail = this.trail_color_green;
        }
        else if(color == 4)
        {
            this.trail = this.trail_color_blue;
        }
        else if(color == 5)
        {
            this.trail = this.trail_color_purple;
        }
        else
        {
            this.trail = this.trail_color_white;
        }

        if(this.trail != null)
        {
            this.trail.Reset(this);
            this.trail.enabled = true;
        }
    }

	public virtual void Play()
	{
		System.Func<IEnumerator> func = this.MoveToTargetCoroutine;
		// Stopping by name first restarts the flight instead of running two at once.
		StopCoroutine( func.Method.Name );
		StartCoroutine( func.Method.Name );
	}

	public void PlayWithoutNotificaiton()
	{
        System.Func<IEnumerator> func = this.MoveToTargetWithoutNotification;
		StopCoroutine( func.Method.Name );
		StartCoroutine( func.Method.Name );
	}

    public void PlayStraightAnimation()
    {
        // This is started from the enumerator rather than by name, so the by-name StopCoroutine
        // calls in this class do not stop it.
        StartCoroutine(this.MoveStraightCoroutine());
    }

    IEnumerator MoveStraightCoroutine()
    {	
        float time = 0.8f;
        StartCoroutine(this.moveWorldFunc.Method.Name, TransformData<Vector3>.Init(originPosition, targetPosition, time, TransformMethod.EaseIn));

        // Scale and move run together for the same 0.8 seconds, and the wait below lets both
        // finish before the target is shown.
        StartCoroutine(this.scaleFunc.Method.Name, TransformData<float>.Init(0.9f, 2f, time, TransformMethod.Bounce));
        yield return new WaitForSeconds(time);

        target.SetActive(true);
        sprite.depth = 0;
        
        
        SoundManager.PlayGameSceneSound(EGameSceneSound.MissionObject_Ani_End);
        GameObjectPool.Destroy(this.gameObject);
    }
	
	IEnumerator MoveToTargetCoroutine()
	{
		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("uiBlockCollectEffect", this);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockCollectEffect_Move_Start, userInfo);
        yield return StartCoroutine(MoveToTargetWithCurveAnimation());
		
		// These entries are added after the move so the positions are where the sprite ended. The
		// start notification carried only the effect itself.
		userInfo.Add("target", target);
		userInfo.Add("uid", uid);
		userInfo.Add("color", color);
        userInfo.Add("score", score);
		userInfo.Add("localPosition", transform.localPosition);
		userInfo.Add("position", transform.position);
        userInfo.Add("type", type);

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockCollectEffect_Move_End, userInfo);
        GameObjectPool.Destroy( this.gameObject );
    }
	
	IEnumerator MoveToTargetWithoutNotification()
    {
        yield return StartCoroutine(MoveToTargetWithCurveAnimation());

        GameObjectPool.Destroy(this.gameObject);
    }

    IEnumerator MoveToTargetWithCurveAnimation()
    {
        Vector3 dir = targetPosition - originPosition;
        float magnitude = dir.magnitude;
        // Duration is distance over 900 units per second plus 0.33 seconds, so a 450 unit move
        // takes 0.5 + 0.33 = 0.83 seconds.
        float time = magnitude / 900.0f;

        time += 0.33f;

        StartCoroutine(this.moveLocalFuncWithCurveAnimation.Method.Name, TransformData<Vector3>.Init(originPosition, targetPosition, time));
        // The curve move is started, not yielded on. Waiting its duration here lets callers yield
        // on this coroutine until the move ends.
        yield return new WaitForSeconds(time);

        
    }

    static private TransformData<float> scaleTransformData = new TransformData<float>(1f, 1.6f, 0.8f, new AnimationCurve(new Keyframe(0f, (0), 0, 8), new Keyframe(0.25f, 1f, (0), 0), new Keyframe(1f, 0f, (0), 0)));
}

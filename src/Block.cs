/*
 * Base behaviour for board pieces: it holds color, HP, score and an optional payload, and exposes
 * virtual rule flags for subclasses to override. It drives scale, alpha, movement and rotation
 * tweens as coroutines. Lifecycle events go out through the scene NotificationCenter. HitBlock
 * sends Block_Damaged, Decay sends Block_Decay_Start, Destroy sends Block_Destroy_Start before
 * handing the object to GameObjectPool, and OnDisable sends Block_Destroy_End. OnDisable stops
 * every coroutine and resets scale and alpha, and OnEnable resets HP, score, option and container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : TransformBehaviour {
    public static int width = 50;
    public static int height = 50;

    [SerializeField]
    protected int color;
    [SerializeField]
    protected int hp;
    [SerializeField]
    protected int score;
    [SerializeField]
    protected System.Object option;
    // 타일 하나당 점수를 가르키는 변수
    [SerializeField]
    public int point;

    protected int depth;
    public UISprite sprite;

    [SerializeField]
    protected Block underneathBlock;

    public BlockContainer blockContainer;

    public List<BlockContainer> blockContainerLogList = new List<BlockContainer>();

    public virtual int Color {
        get { return color; }
        set { color = value; }
    }

    public virtual int HP {
        get { return hp; }
        set { hp = value; }
    }

    public virtual System.Object Option {
        get { return option; }
        set { option = value; }
    }

    public virtual int Score {
        get { return score; }
        set { score = value; }
    }

    /// <summary>
    /// One Depth step maps to ten sprite depths (Depth 3 gives sprite depth 30), leaving room for
    /// subclasses to layer extra sprites at +1 to +9. When sprite is null the value is not stored.
    /// </summary>
    public virtual int Depth {
        get {
            return depth;
        }
        set {
            if (sprite != null) {
                sprite.depth = value * 10;

                depth = value;
            }
        }
    }

    public UIWidget[] widgets;
    public UIWidget widget;

    /// <summary>
    /// Reads and writes use widget when it is set. Otherwise a read takes the first entry of
    /// widgets (0 when the array is empty), and a write reaches every entry.
    /// </summary>
    public virtual float Alpha {
        get {
            if (widget == null) {
                if (widgets.Length > 0) {
                    return widgets[0].alpha;
                } else {
                    return 0f;
                }
            } else {
                return widget.alpha;
            }
        }
        set {
            if (widget == null) {
                for (int i = 0; i < widgets.Length; ++i) {
                    widgets[i].alpha = value;
                }
            } else {
                widget.alpha = value;
            }
        }
    }

    /// <summary>
    /// Acts on the GameObjects of the collected widgets; the getter checks only the first one and
    /// returns false when none were found.
    /// </summary>
    public virtual bool SpriteEnabled {
        get {
            if (widgets.Length > 0) {
                return widgets[0].gameObject.activeSelf;
            }

            return false;
        }
        set {
            for (int i = 0; i < widgets.Length; ++i) {
                widgets[i].gameObject.SetActive(value);
            }
        }
    }

    public virtual Block UnderneathBlock {
        get { return underneathBlock; }
        set { underneathBlock = value; }
    }

    public virtual bool IsAming {
        get {
            return false;
        }
    }

    public virtual bool IsMatchable {
        get {
            return false;
        }
    }

    public virtual bool IsSplashDamaged {
        get {
            return false;
        }
    }

    public virtual bool IsPassOtherBlocks {
        get {
            return false;
        }
    }

    // 폭발형인가
    public virtual bool IsExplosive {
        get {
            return false;
        }
    }

    // 고정인가
    public virtual bool IsFixed {
        get {
            return false;
        }
    }

    // 논키네마틱인가
    public virtual bool IsNonKinematic {
        get {
            return false;
        }
    }

    public virtual bool IsInfected {
        get {
            return false;
        }
    }

    public virtual bool IsInfectOther {
        get {
            return false;
        }
    }

    public virtual int InfectionSkipCount {
        get {
            return 0;
        }
    }

    // 장애물인가 (맞으면 폭발로 없어짐)
    public virtual bool IsObstacle {
        get {
            return false;
        }
    }

    // 멀티히트를 보고 하나를 뽑던, 안하던, 간에 이게 있으면 하나를 뽑는다.
    public virtual bool IsHitWithUnderneathBlock {
        get {
            return false;
        }
    }

    // 다른 블럭에 베이있는가 (beauty block에서 사용)
    // Tile에서는 빈 블럭을 허용하지만, 폭발할 수 없는 블럭으로 취급한다.

    public virtual bool IsBlockedExplosion {
        get {
            return false;
        }
    }

    public virtual bool IsIgnoreExplosion {
        get {
            return false;
        }
    }

    public virtual int HomingScore {
        get {
            return 0;
        }
    }

    /// <summary>
    /// widgets is gathered before any UIWidget is added here, so an added one is not in the array.
    /// Adding it makes widget non-null for the MarkAsChanged call in OnEnable.
    /// </summary>
    public virtual void Awake() {
        base.Awake();

        widgets = GetComponentsInChildren<UIWidget>();
        if (widget == null) {
            widget = gameObject.AddComponent<UIWidget>();
        }
    }

    /// <summary>
    /// HP and Score go through the virtual setters, so a subclass such as BirdBlock may store its
    /// own value instead of 1.
    /// </summary>
    public virtual void OnEnable() {
        this.HP = 1;
        this.Score = 1;
        this.option = null;
        this.blockContainer = null;
        widget.MarkAsChanged();
    }

    /// <summary>
    /// HP drops by one with no lower bound before the notification goes out, because listeners such
    /// as BlockAddon read HP when they receive it.
    /// </summary>
    public virtual void HitBlock() {
        HP -= 1;

        var userInfo = new Dictionary<string, object>();
        userInfo.Add("block", this);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Damaged, userInfo);
    }

    public virtual void SplashAffect() {

    }

    public virtual void Grow(int count) {

    }

    /// <summary>
    /// The base version only announces that decay started and returns null.
    /// </summary>
    public virtual Block Decay() {
        var userInfo = new Dictionary<string, object>();
        userInfo.Add("block", this);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Decay_Start, userInfo);

        return null;
    }

    // 이것이 블록에서 처리할 수 있는 마지막 행위다.
    public virtual void Destroy() {
        // Color is read before release so listeners get it, and UnderneathBlock is cleared so a
        // reused object starts with no link.
        var userInfo = new Dictionary<string, object>();
        userInfo.Add("block", this);
        userInfo.Add("color", this.Color);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Destroy_Start, userInfo);

        UnderneathBlock = null;
        GameObjectPool.Destroy(gameObject);
    }

    /// <summary>
    /// The notification is skipped when no NotificationCenter instance exists. Stopping coroutines
    /// ends endless ones such as the explosion pulse, and the resets make the next use start at
    /// full size and opacity.
    /// </summary>
    public virtual void OnDisable() {
        if (SceneSingleton<NotificationCenter>.Instance != null) {
            var userInfo = new Dictionary<string, object>();
            userInfo.Add("block", this);
            userInfo.Add("color", this.Color);

            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Destroy_End, userInfo);
        }

        this.StopAllCoroutines();

        this.transform.localScale = Vector3.one;
        this.Alpha = 1;
    }

    /// <summary>
    /// Slides toward the tile's local position in about 0.35 s, then hands the block to
    /// GameObjectPool.
    /// </summary>
    public void MoveToAnimation(Tile tile) {
        // The delegate is built only to read the coroutine's method name. StopCoroutine with a
        // string stops only coroutines started with that string, so starting and stopping by name
        // lets a repeated call cancel the copy already running.
        var func = new Func<IEnumerator, System.Object>(MoveToCoroutine);
        base.StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name, tile.transform.localPosition);
    }

    public void CreateScaleUpDownAnimation() {
        var func = new Func<IEnumerator>(CreateScaleUpDownCoroutine);
        base.StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    public void WaitBlockCreateAnimation(float delay) {
        var func = new Func<IEnumerator, System.Object>(WaitBlockCreateAnimationCoroutine);
        base.StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name, delay);
    }

    public void CreateScaleUpDownAnimation(string message) {
        var func = new Func<IEnumerator>(CreateScaleUpDownCoroutine);
        base.StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    // 초기엔 블록이 작아짐.
    public void ScaleDownUpAnimation() {
        var func = new Func<IEnumerator>(ScaleDownUpCoroutine);
        base.StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    public virtual string GetSpriteNameWithColor(int color) {
        return sprite.spriteName;
    }

    public void MarkAsChanged() {
        if (widget != null) {
            widget.MarkAsChanged();
        }
    }

    public void SetAlphaAnimation(float startAlpha, float targetAlpha, float time) {
        var func = new Func<IEnumerator, System.Object>(AlphaAnimationCoroutine);
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name, TransformData<float>.Init(startAlpha, targetAlpha, time));
    }

    public void PlayExplosionAnimation() {
        var func = new Func<IEnumerator>(ExplosionAnimaionCoroutine);
        base.StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    public virtual void PlayDecayAnimation() {
        var func = new Func<IEnumerator>(DecayAnimationCoroutine);
        base.StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    public virtual void PlayOutOfTheWayAnimation() {
        var func = new Func<IEnumerator>(OutOfTheWayAnimationCoroutine);
        base.StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    /// <summary>
    /// This stops any ScaleCoroutine started by name, including steps inside the merge, press and
    /// explosion sequences, before scaling from src to dst.
    /// </summary>
    public virtual void PlayScaleAnimation(float src, float dst, float time) {
        var tfData = TransformData<float>.Init(src, dst, time);
        var func = new Func<IEnumerator, System.Object>(ScaleCoroutine);
        base.StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name, tfData);
    }

    /// <summary>
    /// Unlike SetAlphaAnimation, this does not stop a fade that is already running, so two fades
    /// can run at once.
    /// </summary>
    public void PlayAlphaAnimation(float start, float target, float time) {
        var func = new Func<IEnumerator, System.Object>(AlphaAnimationCoroutine);
        StartCoroutine(func.Method.Name, TransformData<float>.Init(start, target, time));
    }

    /// <summary>
    /// Turns the block's up axis toward target in world space and returns the turn time, one second
    /// per full turn. It returns 0 without rotating when the direction normalizes to zero.
    /// </summary>
    public float PlayRotateAnimationToTarget(GameObject target) {
        float time = 0;
        Vector3 currentForward = transform.up;
        Vector3 position = transform.position;
        position.z = 0;
        Vector3 dir = target.transform.position - position;
        dir.Normalize();

        if (dir.magnitude == 0) {
            return 0;
        }

        // Vector3.Angle gives 0 to 180 with no sign, so vectors leaning right (x > 0) are negated
        // to give signed angles from -180 to 180.
        float startAngle = Vector3.Angle(Vector3.up, currentForward);
        float nextAngle = Vector3.Angle(Vector3.up, dir);

        if (transform.up.x > 0) {
            startAngle = -startAngle;
        }

        if (dir.x > 0) {
            nextAngle = -nextAngle;
        }

        // Of next, next+360 and next-360, the one nearest startAngle is kept, so the turn goes the
        // short way. For example, start 170 and next -170 give distances 340, 20 and 700, so next
        // becomes 190 and time is 20/360, about 0.056 s.
        var distance1 = Mathf.Abs(nextAngle - startAngle);
        var distance2 = Mathf.Abs(nextAngle + 360 - startAngle);
        var distance3 = Mathf.Abs(nextAngle - 360 - startAngle);
        if (distance1 < distance2) {
            if (distance1 < distance3) {
                nextAngle = nextAngle;
            } else {
                nextAngle = nextAngle - 360;
            }
        } else {
            if (distance2 < distance3) {
                nextAngle = nextAngle + 360;
            } else {
                nextAngle = nextAngle - 360;
            }
        }

        time = (nextAngle - startAngle) / 360;
        time = Mathf.Abs(time);
        StartCoroutine(localRotateFunc.Method.Name, new TransformData<float>(startAngle, nextAngle, time));

        return time;
    }

    private IEnumerator MoveToCoroutine(System.Object obj) {
        Vector3 targetPosition = (Vector3)obj;
        Vector3 dir = targetPosition - transform.localPosition;
        float totalDistance = Vector3.Distance(targetPosition, transform.localPosition);
        float accumDistance = 0;
        float time = 0.35f;

        while (true) {
			FileLog.Log("Block:MoveToCoroutine");
            // dir is the whole displacement, so each step covers it in 0.35 s whatever the
            // distance. The summed step lengths are compared with the total, the last step snaps
            // onto the target, and a zero distance snaps on the first frame.
            var deltaPosition = dir * Time.deltaTime / time;
            accumDistance += deltaPosition.magnitude;

            if (accumDistance < totalDistance) {
                transform.localPosition += deltaPosition;
            } else {
                transform.localPosition = targetPosition;
                break;
            }

            yield return null;
        }

        GameObjectPool.Destroy(gameObject);
    }

    protected IEnumerator ScaleCoroutine(System.Object obj) {
        TransformData<float> tfData = (TransformData<float>)obj;
        // Scale jumps to startValue, then changes by |target-start|/time per second; 0.6 to 1.5
        // over 0.3 s is 3 per second, or 0.05 per frame at 60 fps. Once the summed steps reach the
        // total, scale is set to targetValue exactly, so equal values or a zero time finish on the
        // first frame.
        transform.localScale = Vector3.one * tfData.startValue;
        float targetScale = tfData.targetValue;
        float time = tfData.time;
        float totalScale = tfData.targetValue - tfData.startValue;
        float dir = 1;

        if (totalScale < 0) {
            dir = -dir;
        }

        totalScale = Mathf.Abs(totalScale);

        float accumScale = 0;
        float deltaScale = 0;

        while (true) {
            deltaScale = Time.deltaTime * totalScale / time;
            accumScale += deltaScale;

            if (accumScale < totalScale) {
                transform.localScale += Vector3.one * deltaScale * dir;
            } else {
                transform.localScale = Vector3.one * tfData.targetValue;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// This uses the same stepping as ScaleCoroutine, writing through Alpha so the change reaches
    /// widget or every collected widget.
    /// </summary>
    private IEnumerator AlphaAnimationCoroutine(System.Object obj) {
        TransformData<float> tfData = (TransformData<float>)obj;
        Alpha = tfData.startValue;
        float time = tfData.time;
        float totalAlpha = tfData.targetValue - tfData.startValue;
        float dir = 1;

        if (totalAlpha < 0) {
            dir = -dir;
        }

        totalAlpha = Mathf.Abs(totalAlpha);

        float accumAlpha = 0;
        float deltaAlpha = 0;

        while (true) {
            deltaAlpha = Time.deltaTime * totalAlpha / time;
            accumAlpha += deltaAlpha;

            if (accumAlpha < totalAlpha) {
                Alpha += deltaAlpha * dir;
            } else {
                Alpha = tfData.targetValue;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Pops from 0.6 to 1.5 in 0.3 s, holds for 0.1 s and settles to 1 in 0.2 s, about 0.6 s in
    /// all. yield return StartCoroutine waits for each nested step to end before Block_Merge_Finish
    /// is sent.
    /// </summary>
    protected virtual IEnumerator CreateScaleUpDownCoroutine() {
        var func = new Func<IEnumerator, System.Object>(ScaleCoroutine);
        base.StopCoroutine(func.Method.Name);
        yield return StartCoroutine(func.Method.Name, TransformData<float>.Init(0.6f, 1.5f, 0.3f));
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(func.Method.Name, TransformData<float>.Init(1.5f, 1f, 0.2f));

        var userInfo = new Dictionary<string, object>();
        userInfo.Add("block", this);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Merge_Finish, userInfo);
    }

    /// <summary>
    /// With a positive delay, everything stays hidden for 90% of it, only sprite shows for the last
    /// 10%, then every widget shows; a delay of 0.5 waits 0.45 s and then 0.05 s. A zero or
    /// negative delay starts a 0.1 s fade-in and waits one frame.
    /// </summary>
    protected virtual IEnumerator WaitBlockCreateAnimationCoroutine(System.Object obj) {
        float delay = (float)obj;
        Alpha = 0;

        if (delay > 0) {
            yield return new WaitForSeconds(delay * 0.9f);
            sprite.alpha = 1;
            yield return new WaitForSeconds(delay * 0.1f);
        } else {
            var func2 = new Func<IEnumerator, System.Object>(AlphaAnimationCoroutine);
            StartCoroutine(func2.Method.Name, TransformData<float>.Init(0, 1, 0.1f));
            yield return null;
        }

        Alpha = 1;

        var userInfo = new Dictionary<string, object>();
        userInfo.Add("block", this);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Merge_Finish, userInfo);
    }

    private IEnumerator ScaleDownUpCoroutine() {
        var func = new Func<IEnumerator, System.Object>(ScaleCoroutine);
        base.StopCoroutine(func.Method.Name);
        yield return StartCoroutine(func.Method.Name, TransformData<float>.Init(1f, 0.8f, 0.2f));
        yield return StartCoroutine(func.Method.Name, TransformData<float>.Init(0.8f, 1f, 0.2f));
    }

    /// <summary>
    /// Grows from the current scale to 1.5 and drops to 1 in 0.05 s. It then repeats 1 to 1.5 (0.25
    /// s) and back (0.05 s) until stopped, as OnDisable does.
    /// </summary>
    private IEnumerator ExplosionAnimaionCoroutine() {
        var func = new Func<IEnumerator, System.Object>(ScaleCoroutine);
        base.StopCoroutine(func.Method.Name);
        var upData = TransformData<float>.Init(1f, 1.5f, 0.25f);
        var downData = TransformData<float>.Init(1.5f, 1f, 0.05f);
        yield return StartCoroutine(func.Method.Name, TransformData<float>.Init(transform.localScale.x, 1.5f, 0.25f));
        yield return StartCoroutine(func.Method.Name, downData);

        while (true) {
            yield return StartCoroutine(func.Method.Name, upData);
            yield return StartCoroutine(func.Method.Name, downData);
        }
    }

    /// <summary>
    /// Block_Decay_End is sent one frame after the start, and always before Destroy sends
    /// Block_Destroy_Start.
    /// </summary>
    private IEnumerator DecayAnimationCoroutine() {
        yield return null;

        var userInfo = new Dictionary<string, object>();
        userInfo.Add("block", this);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Decay_End, userInfo);

        this.Destroy();

        yield break;
    }

    private IEnumerator OutOfTheWayAnimationCoroutine() {
        var dir = Vector3.zero;
        // Integer Random.Range excludes its upper bound, so x is 0 or 1, and 0 becomes -1, picking
        // left or right evenly.
        var x = UnityEngine.Random.Range(0, 2);

        if (x == 0) {
            x = -1;
        }

        dir.x = x * UnityEngine.Random.Range(0.5f, 1.2f);
        dir.y = UnityEngine.Random.Range(1.5f, 2.0f);

        // Starting speed is 50–120 sideways and 150–200 up. Each frame, drag removes 90% of the
        // velocity per second and gravity adds 700 down per second, for about one second while
        // alpha fades to 0.5 over 0.9 s.
        var velocity = dir * 100;
        float accumTime = 0;

        SetAlphaAnimation(1, 0.5f, 0.9f);

        while (accumTime < 1f) {
            accumTime += Time.deltaTime;
            transform.localPosition += velocity * Time.deltaTime;
            velocity -= velocity * 0.9f * Time.deltaTime;
            velocity += Vector3.down * 700 * Time.deltaTime;
            yield return null;
        }

        this.Alpha = 1;
        this.Destroy();
    }
}

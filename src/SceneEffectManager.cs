/*
 * Spawns pooled visual effects under NGUI panels and returns them to the pool when their particles
 * finish. Each spawn path takes an object from GameObjectPool, parents it, resets scale and places
 * it in local or world space. It then raises its materials' render queue above the nearest UIPanel
 * so the effect draws over that panel's widgets. AutoDestroyEffect watches the particle systems
 * and hands the object back once none are playing. A SceneTransformManager can block ShowEffect
 * entirely.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneEffectManager : MonoBehaviour
{
    /// <summary>
    /// Found lazily by scene search and cached; returns null with a warning when no instance
    /// exists, and ShowEffect then refuses to spawn.
    /// </summary>
    public static SceneEffectManager Instance
    {
        get
        {
            if (singleton == null)
            {
                SceneEffectManager inst = GameObject.FindObjectOfType(typeof(SceneEffectManager)) as SceneEffectManager;
                if (inst == null)
                {
                    CGLog.Warning("CANNOT FIND GameSceneEffectManager");
                    return null;
                }

                singleton = inst;
            }
            return singleton;
        }
    }

    private static SceneEffectManager singleton = null;

    private SceneTransformManager transformManager;

    void Awake()
    {
        initEffectManager();
    }

    /// <summary>
    /// Prefers a SceneTransformManager on this object, then any in the scene; if neither exists it
    /// stays null and effects are never blocked.
    /// </summary>
    protected virtual void initEffectManager()
    {
        transformManager = gameObject.GetComponent<SceneTransformManager>();
        if (transformManager == null)
        {
            transformManager = GameObject.FindObjectOfType(typeof(SceneTransformManager)) as SceneTransformManager;
        }
    }

    /// <summary>
    /// _destroyAuto decides whether the pool-return coroutine starts; without it the object stays
    /// until something else destroys it.
    /// </summary>
    public GameObject makeEffectObj(GameObject _effectObj, Vector3 _pos, GameObject _parent, bool _destroyAuto, bool _worldPosition = false)
    {
        if (_effectObj == null)
        {
            return null;
        }
        GameObject effectObj = GameObjectPool.Instantiate(_effectObj);

        if (effectObj.transform.parent != _parent.transform)
        {
            effectObj.transform.parent = _parent.transform;
        }

        effectObj.transform.localScale = Vector3.one;

        if (_worldPosition)
        {
            effectObj.transform.position = _pos;
        }
        else
        {
            effectObj.transform.localPosition = _pos;
        }

        SetRenderQueueToEffect(effectObj);

        if (_destroyAuto)
        {
            StartCoroutine("AutoDestroyEffect", effectObj);
        }

        return effectObj;
    }

    /// <summary>
    /// Same placement as makeEffectObj for an object the caller already holds, always in local
    /// space and always with auto-return to the pool.
    /// </summary>
    public GameObject SetPosition(GameObject obj, Vector3 position, Transform parent)
    {
        if (obj.transform.parent != parent)
        {
            obj.transform.parent = parent;
        }

        obj.transform.localScale = Vector3.one;

        obj.transform.localPosition = position;

        SetRenderQueueToEffect(obj);

        StartCoroutine("AutoDestroyEffect", obj);

        return obj;
    }

    /// <summary>
    /// Some ancestor of the effect must carry a UIPanel, since the upward walk ends only when one
    /// is found. Every renderer gets startingRenderQueue + 50, so 3000 becomes 3050. Because
    /// sharedMaterial is changed, every object using those materials moves to that queue too.
    /// </summary>
    protected void SetRenderQueueToEffect(GameObject _effectObj)
    {
        UIPanel panelComponent = null;      //003 - 상위 패널 찾기
        Transform checkTr = _effectObj.transform.parent;
        while (panelComponent == null)
        {
            panelComponent = checkTr.GetComponent<UIPanel>();
            checkTr = checkTr.parent;
        }

        int renderQueue = panelComponent.startingRenderQueue;               //003 - 시작 renderQueue값 설정
        Component[] allComponents = _effectObj.GetComponentsInChildren<Component>();

        foreach (Component _compo in allComponents)
        {
            if (_compo.gameObject.GetComponent<Renderer>() != null &&
                _compo.gameObject.GetComponent<Renderer>().sharedMaterial != null)
            {
                _compo.gameObject.GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueue + 50;
            }
        }
    }

    public ParticleSystem ShowEffect(ParticleSystem _sample, Vector3 _pos, int _isWorldPosition = 0)
    {
        return ShowEffect(_sample, _pos, false, _isWorldPosition);
    }

    public ParticleSystem ShowEffect(ParticleSystem _sample, Vector3 _pos, bool _autoPlay, int _isWorldPosition = 0)
    {
        return ShowEffect(_sample, _pos, _autoPlay, false, _isWorldPosition);
    }

    public ParticleSystem ShowEffect(ParticleSystem _sample, Vector3 _pos, bool _autoPlay, bool _loop, int _isWorldPosition = 0)
    {
        return ShowEffect(_sample, _pos, _autoPlay, _loop, gameObject, _isWorldPosition);
    }

    /// <summary>
    /// The shorter overloads end here with autoPlay and loop false and this manager as parent;
    /// _isWorldPosition of 1 means world space and any other value means local.
    /// </summary>
    public ParticleSystem ShowEffect(ParticleSystem _sample, Vector3 _pos, bool _autoPlay, bool _loop, GameObject _parent, int _isWorldPosition = 0)
    {
        if (Instance == null || _sample == null || _parent == null)
        {
            return null;
        }

        if (transformManager != null && transformManager.effectAllowed == false)
        {
            return null;
        }

        Vector3 poss = _pos;

        // Under another parent the requested z is replaced with this manager's local z.
        if (_parent != gameObject)
        {
            poss.z = gameObject.transform.localPosition.z + 0.0f;
        }

        GameObject effectObj = GameObjectPool.Instantiate(_sample.gameObject);

        if (effectObj.transform.parent != _parent.transform)
        {
            effectObj.transform.parent = _parent.transform;
        }
        effectObj.transform.localScale = Vector3.one;

        if (_isWorldPosition == 1)
        {
            effectObj.transform.position = poss;
        }
        else
        {
            effectObj.transform.localPosition = poss;
        }

        ParticleSystem par = effectObj.GetComponent<ParticleSystem>();

        if (par == null) return null;

        par.loop = _loop;

        SetRenderQueueToEffect(effectObj);

        StartCoroutine("AutoDestroyEffect", effectObj);

        return par;
    }

    /// <summary>
    /// Objects with a SelfDestroyTimer are left to that timer. Otherwise the particle systems are
    /// polled each fixed-update step, and the object returns to the pool once none is playing. A
    /// looping system ends the watch without returning the object, and an object with no particle
    /// systems is never returned. Callers start this by name, so the method name must match those
    /// strings.
    /// </summary>
    protected IEnumerator AutoDestroyEffect(object obj)
    {
        GameObject effect = (GameObject)obj;

        SelfDestroyTimer timer = effect.GetComponent<SelfDestroyTimer>();

        if (timer)
        {
            Debug.Log(effect + " has self destroy timer!");
            yield break;
        }

        List<ParticleSystem> particleSystemList = new List<ParticleSystem>();

        Component[] allComponents = effect.GetComponentsInChildren<Component>();

        foreach (Component _compo in allComponents)
        {
            if (_compo is ParticleSystem)
            {
                particleSystemList.Add(_compo.GetComponent<ParticleSystem>());
            }
        }

        ParticleSystem effectParticleSystem = effect.GetComponent<ParticleSystem>();

        if (effectParticleSystem != null)
        {
            particleSystemList.Add(effectParticleSystem);
        }

        if (particleSystemList.Count > 0)
        {
            bool isPlaying = true;

            while (isPlaying == true)
            {
                isPlaying = false;

                foreach (ParticleSystem path in particleSystemList)
                {
                    if (path.loop == true)
                    {
                        yield break;
                    }
                    if (path != null && path.isPlaying == true)
                    {
                        isPlaying = true;
                        break;
                    }
                }

                yield return new WaitForFixedUpdate();
            }

            GameObjectPool.Destroy(effect);
        }
    }

    /// <summary>
    /// Returns each direct child of this manager to the pool; effects parented elsewhere are
    /// untouched.
    /// </summary>
    public void destroyAllEffects()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObjectPool.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Sets looping on every particle system under the object and restarts each one; turning loop
    /// on also makes AutoDestroyEffect stop watching at its next check without returning the
    /// object.
    /// </summary>
    public static void setObjectLoop(GameObject _obj, bool _loop)
    {
        ParticleSystem[] particles = _obj.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem par in particles)
        {
            par.loop = _loop;
            par.Play();
        }
    }
}

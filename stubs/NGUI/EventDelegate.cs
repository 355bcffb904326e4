// Stands in for NGUI's EventDelegate: a callback given as a delegate or as a target and method name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    public bool oneShot;

    [NonSerialized] Callback mCachedCallback;
    [NonSerialized] MethodInfo mMethod;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set { mTarget = value; mCachedCallback = null; mMethod = null; }
    }

    public string methodName
    {
        get { return mMethodName; }
        set { mMethodName = value; mCachedCallback = null; mMethod = null; }
    }

    void Set(Callback call)
    {
        mCachedCallback = call;
        mMethod = null;
        if (call != null)
        {
            mTarget = call.Target as MonoBehaviour;
            mMethodName = call.Method.Name;
        }
        else
        {
            mTarget = null;
            mMethodName = null;
        }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        mCachedCallback = null;
        mMethod = null;
    }

    // Finds a parameterless method of that name on the target's class or its bases, private ones too.
    MethodInfo FindMethod()
    {
        if (mMethod != null) return mMethod;
        // Only parameterless methods are found here, while NGUI's EventDelegate can also call
        // methods that take parameters, set through its parameter list.
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
            mMethod = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        return mMethod;
    }

    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo m = FindMethod();
        if (m == null)
        {
            Debug.LogError("EventDelegate: no method " + mTarget.GetType() + "." + mMethodName + "()");
            return false;
        }
        object result;
        try
        {
            result = m.Invoke(mTarget, null);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
        // An inspector-made delegate may name a coroutine; it is started as Unity would.
        if (result is System.Collections.IEnumerator routine) mTarget.StartCoroutine(routine);
        return true;
    }

    bool Matches(Callback call)
    {
        if (mCachedCallback != null) return mCachedCallback.Equals(call);
        return call != null && ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        // A callback may change the list; the walk goes on from the same place.
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del == null)
            {
                ++i;
                continue;
            }
            // An exception from a callback leaves this method and ends the walk, while NGUI's list
            // Execute catches it, logs it and goes on to the next delegate.
            del.Execute();
            if (i < list.Count && list[i] == del)
            {
                if (del.oneShot) list.RemoveAt(i);
                else ++i;
            }
        }
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        if (callback != null) list.Add(new EventDelegate(callback));
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        if (del != null) list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate existing in list)
            if (existing != null && existing.Matches(callback)) return existing;
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null || del == null) return;
        if (!list.Contains(del)) list.Add(del);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].Matches(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate del)
    {
        return list != null && list.Remove(del);
    }
}

// Stands in for UnityEngine.Coroutine and the yield instructions; the Engine resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until - 1e-5f; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal event Action<AsyncOperation> onCompleted;

        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress is only ever 0 or 1 here, since an operation is either unfinished or done;
        /// Unity's progress passes through values in between while loading, and Unity uses priority
        /// to order operations, which this stub only stores.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public int priority { get; set; }

        public event Action<AsyncOperation> completed { add { onCompleted += value; if (done) value(this); } remove { onCompleted -= value; } }

        internal void Finish()
        {
            done = true;
            if (onCompleted != null)
                onCompleted(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool finished;
        internal object waitFor;        // what the last yield returned
        internal double resumeTime;     // for WaitForSeconds
        internal int resumedFrame = -1;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal void Stop()
        {
            if (finished)
                return;
            finished = true;
            owner.coroutines.Remove(this);
            Engine.coroutines.Remove(this);
        }

        // Is the wait over in this phase of the frame?
        internal bool Ready(Engine.Phase phase)
        {
            object w = waitFor;
            if (w is WaitForEndOfFrame)
                return phase == Engine.Phase.EndOfFrame;
            if (w is WaitForFixedUpdate)
                return phase == Engine.Phase.Fixed;
            if (phase != Engine.Phase.Update)
                return false;
            if (w == null)
                return true;
            if (w is WaitForSeconds)
                return Time.timeAsDouble + 1e-5 >= resumeTime;
            if (w is Coroutine)
                return ((Coroutine)w).finished;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction)
                return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        // Runs the routine to its next yield.
        internal void Resume()
        {
            if (finished)
                return;
            resumedFrame = Time.frameCount;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (finished)
                return;
            if (!more)
            {
                Stop();
                foreach (Coroutine w in waiters.ToArray())
                    if (!w.finished && w.owner.m_GameObject != null)
                        w.Resume();
                waiters.Clear();
                return;
            }
            object y = routine.Current;
            if (y is IEnumerator && !(y is CustomYieldInstruction))
            {
                // A nested routine runs as a coroutine of the same behaviour.
                Coroutine c = new Coroutine(owner, (IEnumerator)y, null);
                owner.coroutines.Add(c);
                Engine.coroutines.Add(c);
                y = c;
                waitFor = y;
                c.waiters.Add(this);
                c.Resume();
                return;
            }
            waitFor = y;
            if (y is WaitForSeconds)
                resumeTime = Time.timeAsDouble + ((WaitForSeconds)y).seconds;
            else if (y is Coroutine && !((Coroutine)y).finished)
                ((Coroutine)y).waiters.Add(this);
        }
    }
}

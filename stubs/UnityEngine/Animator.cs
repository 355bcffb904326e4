// Stands in for UnityEngine.Animator and AnimatorStateInfo (no clips: the last state played is current).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // How long each state takes, in seconds of game time.
        public const float StateLength = 0.1f;

        string currentState;
        float stateStart = float.NaN;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        // Back to the default state; its time starts when it is next asked for (Unity does this when
        // the object is deactivated, so a pooled effect plays again from the start).
        public void Rebind()
        {
            currentState = null;
            stateStart = float.NaN;
        }

        public void Play(string stateName)
        {
            currentState = stateName;
            stateStart = Time.time;
        }

        public void SetTrigger(string name)
        {
            Play(name);
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (float.IsNaN(stateStart))
                stateStart = Time.time;
            return new AnimatorStateInfo(currentState, (Time.time - stateStart) / StateLength, StateLength);
        }

        // There are no transitions, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(null, 0f, 0f);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        readonly float m_NormalizedTime;
        readonly float m_Length;

        internal AnimatorStateInfo(string stateName, float normalizedTime, float length)
        {
            this.stateName = stateName;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
        }

        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }

        // True for the state played; once it has run its length, the controller that is missing here
        // would have moved on, so any state asked for counts as reached (waits for end states finish).
        public bool IsName(string name)
        {
            if (m_Length <= 0f)
                return false;
            return name == stateName || m_NormalizedTime >= 1f;
        }
    }
}

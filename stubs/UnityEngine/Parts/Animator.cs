// Stand-in for the Unity engine: Animator, which only tracks the state played (there are no clips).
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string m_State = "";
        float m_StartTime;

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        /// <summary>Enters the state; without a time, a state already playing goes on.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == m_State)
                    return;
                normalizedTime = 0f;
            }
            m_State = stateName ?? "";
            m_StartTime = Time.time - normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State, Time.time - m_StartTime);
        }

        /// <summary>There are no transitions: the next state is never any name.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo("", 0f);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        readonly float m_Time;

        internal AnimatorStateInfo(string name, float time)
        {
            m_Name = name;
            m_Time = time;
        }

        /// <summary>Seconds since the state began (a clip here counts as one second long).</summary>
        public float normalizedTime { get { return m_Time; } }

        /// <summary>True for the state's name, alone or after its layer ("Base Layer.Click").</summary>
        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(m_Name) || name == null)
                return false;
            return name == m_Name || name.EndsWith("." + m_Name, StringComparison.Ordinal);
        }
    }
}

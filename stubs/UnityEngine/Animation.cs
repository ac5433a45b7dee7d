// Part of the stand-in for the Unity engine: Animator; it records the state played and animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        // True for the state name, or "Layer.State".
        public bool IsName(string name)
        {
            if (m_Name == null || name == null) return false;
            return name == m_Name || name.EndsWith("." + m_Name);
        }

        public int fullPathHash { get { return Animator.StringToHash(m_Name ?? ""); } }
        public int shortNameHash { get { return Animator.StringToHash(m_Name ?? ""); } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        /// <summary>
        /// Every state reports a length of 1 and no looping here, whereas Unity gives the playing
        /// clip's real length and loop setting.
        /// </summary>
        public float length { get { return 1f; } }
        public bool loop { get { return false; } }
    }

    public sealed class Animator : Behaviour
    {
        string m_State;
        float m_PlayTime;
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }
        public bool applyRootMotion { get; set; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_PlayTime = Time.time - normalizedTime;
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

        public void Stop() { }
        public void Rebind() { }
        /// <summary>
        /// This does nothing here; Unity's advances the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = (Time.time - m_PlayTime) * speed };
        }

        public void SetTrigger(string name) { m_Bools[name] = true; }
        public void ResetTrigger(string name) { m_Bools[name] = false; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool v) && v; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) { return m_Ints.TryGetValue(name, out int v) ? v : 0; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float v) ? v : 0f; }

        /// <summary>
        /// This uses string.GetHashCode, so the values do not match Unity's hashes.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }
    }
}

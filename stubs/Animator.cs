// Stand-in for part of Unity's scripting API: Animator (a parameter store over blank one-second clips) and AnimatorStateInfo.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly float time;

        internal AnimatorStateInfo(float time) { this.time = time; }

        /// <summary>
        /// Length is fixed at 1 s here. In Unity it is the length of the current state's clip.
        /// </summary>
        public float length => 1f;
        public float normalizedTime => time / length;
        // No controller stands behind the stand-in, so no named state is ever playing.
        public bool IsName(string name) => false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, float> dampSpeeds = new Dictionary<string, float>();
        [NonSerialized] float stateTime;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public Vector3 deltaPosition => Vector3.zero;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        /// <summary>
        /// Here a trigger stays true until it is set again. In Unity it clears once a transition
        /// uses it.
        /// </summary>
        public void SetTrigger(string name) { bools[name] = true; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            floats.TryGetValue(name, out float current);
            dampSpeeds.TryGetValue(name, out float velocity);
            floats[name] = Mathf.Spring(current, value, ref velocity, dampTime, deltaTime);
            dampSpeeds[name] = velocity;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(stateTime); }

        internal override void EngineFrame(float dt) { if (enabled) stateTime += dt * speed; }
    }
}

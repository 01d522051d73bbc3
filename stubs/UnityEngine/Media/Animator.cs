// Stand-in for UnityEngine's Animator and RuntimeAnimatorController: parameters and the played state per layer, whose time advances (firing the state's clip events); there is no state machine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    /// <summary>Holds the clips its states play; a state named like a clip takes that clip's length, loop and events.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        internal AnimationClip Find(string state)
        {
            foreach (var c in animationClips) if (c != null && c.name == state) return c;
            return null;
        }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        class Layer { public string state; public float time; public float weight; }

        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        List<Layer> m_Layers = new List<Layer>();
        LiveWatch m_Watch;
        public float speed = 1f;
        public bool applyRootMotion, fireEvents = true, logWarnings = true;
        public bool keepAnimatorControllerStateOnDisable;
        public AnimatorUpdateMode updateMode;
        public RuntimeAnimatorController runtimeAnimatorController;

        Layer L(int layer)
        {
            // A negative layer, including the default -1, always means layer 0 here. In Unity, -1
            // plays the first layer that holds the named state.
            if (layer < 0) layer = 0;
            while (m_Layers.Count <= layer) m_Layers.Add(new Layer { weight = m_Layers.Count == 0 ? 1f : 0f, state = m_Layers.Count == 0 ? DefaultState() : null });
            return m_Layers[layer];
        }
        string DefaultState() => runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0 && runtimeAnimatorController.animationClips[0] != null ? runtimeAnimatorController.animationClips[0].name : null;
        AnimationClip Clip(string state) => state != null && runtimeAnimatorController != null ? runtimeAnimatorController.Find(state) : null;
        float Length(string state) { var c = Clip(state); return c != null ? c.length : 1f; }

        public void SetBool(string name, bool value) => m_Bools[name] = value;
        /// <summary>
        /// Any parameter name is accepted: an unset bool or trigger reads false and an unset float
        /// or int reads 0. Unity knows only the parameters its controller defines and logs a
        /// warning for any other name.
        /// </summary>
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => m_Ints[name] = value;
        public int GetInteger(string name) => m_Ints.TryGetValue(name, out var v) ? v : 0;
        /// <summary>Triggers stay set until reset (no transitions consume them here).</summary>
        public void SetTrigger(string name) => m_Bools[name] = true;
        public void ResetTrigger(string name) => m_Bools[name] = false;

        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex > 0) L(layerIndex).weight = weight; }
        public float GetLayerWeight(int layerIndex) => layerIndex == 0 ? 1f : layerIndex < m_Layers.Count ? m_Layers[layerIndex].weight : 0f;

        /// <summary>Without normalizedTime the state starts from 0 unless it is already the current one.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var l = L(layer);
            if (float.IsNegativeInfinity(normalizedTime)) { if (l.state != stateName) l.time = 0f; }
            else l.time = normalizedTime * Length(stateName);
            // Any state name is stored as it is, even one the controller lacks. Unity warns when
            // it cannot find the state.
            l.state = stateName;
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play("#" + stateNameHash, layer, normalizedTime); // no name is known for a hash

        /// <summary>Advances every layer's state by deltaTime * speed and fires the events its clip passes.</summary>
        public void Update(float deltaTime)
        {
            if (m_Layers.Count == 0) L(0);
            foreach (var l in m_Layers.ToArray())
            {
                if (l.state == null) continue;
                string state = l.state;
                float t0 = l.time, t1 = t0 + deltaTime * speed;
                l.time = t1;
                var c = Clip(state);
                if (c == null || !fireEvents || t1 == t0) continue;
                Func<bool> aborted = () => l.state != state || l.time != t1;
                if (c.isLooping) AnimationEvent.Sweep(this, c, t0, t1, t0 == 0f, true, null, aborted);
                else AnimationEvent.Sweep(this, c, Math.Min(t0, c.length), Math.Min(t1, c.length), t0 == 0f, false, null, aborted);
            }
        }
        /// <summary>Disabling resets states and parameters unless keepAnimatorControllerStateOnDisable.</summary>
        void Sync() => Apply(m_Watch.Observe(this, enabled));
        void Apply(int r) { if ((r < 0 || r == 2) && !keepAnimatorControllerStateOnDisable) Rebind(); }
        internal override bool EngineEnabled { get { bool e = base.EngineEnabled; if (e) Apply(m_Watch.Activate(this)); return e; } }
        public void Rebind() { m_Layers.Clear(); m_Floats.Clear(); m_Ints.Clear(); m_Bools.Clear(); }

        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            base.EngineCopyFrom(source, remap);
            m_Layers = new List<Layer>();
            m_Watch = default(LiveWatch);
        }
        internal override void EngineTick(float deltaTime)
        {
            Sync();
            if (!enabled || runtimeAnimatorController == null && m_Layers.Count == 0) return;
            Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : deltaTime);
        }
    }
}

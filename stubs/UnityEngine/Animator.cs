// Stand-in for Unity's UnityEngine.Animator and AnimatorStateInfo (headless, for this game's scripts): keeps parameters and the current state per layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
            fullPathHash = Hash("Base Layer." + stateName);
        }

        // Played time over the state's length (each state is one second long here); passes 1 when it has played through.
        public float normalizedTime { get; }

        // 0 for "no state", as GetNextAnimatorStateInfo gives when no transition is under way.
        public int fullPathHash { get; }

        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name == "Base Layer." + stateName);
        }

        private static int Hash(string text)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in text) h = (h ^ c) * 16777619;
                return h == 0 ? 1 : h;
            }
        }
    }

    // No animator controller exists headless. A state is entered by Play(name), or by a trigger that the host
    // linked to a state with AddTransition; its normalized time then runs on scaled time at `speed`.
    // A trigger with no linked state stays set, as a trigger that no transition consumes does in Unity.
    public class Animator : Behaviour
    {
        private const float StateLength = 1f;

        private class LayerState
        {
            public string name = "";
            public float startTime;
            public float startNormalized;
        }

        [Serializable]
        private class Transition
        {
            public string trigger;
            public string stateName;
            public int layer;
        }

        // A list of [Serializable] entries, so that Instantiate copies the host's transitions; parameters and states start afresh.
        private List<Transition> transitions = new List<Transition>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public float speed { get; set; } = 1f;

        public bool isInitialized { get { return isActiveAndEnabled; } }

        // Host: setting `trigger` enters `stateName` on `layer`.
        public void AddTransition(string trigger, string stateName, int layer = 0)
        {
            transitions.RemoveAll(t => t.trigger == trigger);
            transitions.Add(new Transition { trigger = trigger, stateName = stateName, layer = layer });
        }

        public void SetTrigger(string name)
        {
            Transition target = transitions.Find(t => t.trigger == name);
            if (target != null)
            {
                parameters.Remove(name);
                Play(target.stateName, target.layer, 0f);
            }
            else
            {
                parameters[name] = true;
            }
        }

        public void ResetTrigger(string name) { parameters.Remove(name); }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }

        // layer -1 means the first layer; normalizedTime -infinity keeps the current time when the state is already playing.
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
        {
            LayerState state = Layer(layer < 0 ? 0 : layer);
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state.name == stateName) return;
                normalizedTime = 0f;
            }
            state.name = stateName;
            state.startTime = Time.time;
            state.startNormalized = normalizedTime;
        }

        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = Mathf.Clamp01(weight); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state = Layer(layerIndex);
            return new AnimatorStateInfo(state.name, state.startNormalized + (Time.time - state.startTime) * speed / StateLength);
        }

        // Transitions are instant here, so none is ever under way.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }

        public bool IsInTransition(int layerIndex) { return false; }

        private LayerState Layer(int index)
        {
            LayerState state;
            if (!layers.TryGetValue(index, out state)) layers[index] = state = new LayerState();
            return state;
        }
    }
}

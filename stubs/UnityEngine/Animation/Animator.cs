// Stand-in for Unity's Animator: it keeps its parameters, layer weights and the state played. A state
// lasts the length of its clip (the host gives the controller's states, Engine.AddAnimatorStates; any
// other state lasts one second), its time runs on the clock at the animator's speed, and a cross-fade
// ends after its normalized duration of the state it leaves. There is no state machine and no pose.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => name == state;
    }

    public class Animator : Behaviour, ITickable
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly List<string> layers = new List<string> { "Base Layer" };
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float> { [0] = 1f };
        readonly List<AnimationClip> clips = new List<AnimationClip>();
        string state, next;
        float stateTime, nextTime, fadeLeft;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(string name) => parameters.TryGetValue(StringToHash(name), out object v) && v is int i ? i : 0;
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void ResetTrigger(string name) => parameters[StringToHash(name)] = false;

        /// <summary>Layers are the controller's; the stand-in's controller has every layer the code names, in the order asked.</summary>
        public int GetLayerIndex(string layerName)
        {
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }

        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out float w) ? w : 0f;

        public void Play(string stateName) => Play(stateName, 0, 0f);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            stateTime = normalizedTime * Length(stateName);
            next = null;
        }

        /// <summary>Fades into a state over a duration normalized to the current state's length; until then the current state stays the one left.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            float seconds = normalizedTransitionDuration * Length(state);
            if (state == null || seconds <= 0f) { Play(stateName); return; }
            next = stateName;
            nextTime = 0f;
            fadeLeft = seconds;
        }

        public bool IsInTransition(int layerIndex) => layerIndex == 0 && next != null;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { state = state, normalizedTime = state == null ? 0f : stateTime / Length(state) };

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => state == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = Clip(state) } };

        internal void AddStates(AnimationClip[] added)
        {
            clips.AddRange(added);
            if (state == null && clips.Count > 0) Play(clips[0].name);
        }

        AnimationClip Clip(string name)
        {
            AnimationClip clip = clips.FirstOrDefault(c => c.name == name);
            if (clip == null) clips.Add(clip = new AnimationClip { name = name, length = 1f });
            return clip;
        }

        float Length(string name) => name == null ? 1f : Mathf.Max(Clip(name).length, 1e-4f);

        void ITickable.Tick()
        {
            float dt = Time.deltaTime * speed;
            if (state != null) stateTime += dt;
            if (next == null) return;
            nextTime += dt;
            if ((fadeLeft -= dt) > 0f) return;
            state = next;
            stateTime = nextTime;
            next = null;
        }
    }
}

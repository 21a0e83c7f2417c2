// Stand-in for the Unity engine (UnityEngine): legacy Animation, AnimationState, AnimationClip, Animator and their records.
// Clips, states, parameters and play state are held and timed by Time; no pose is ever sampled. Root motion alone is
// applied: once a frame, after Update, an animator whose controller gives its root a velocity (a stand-in hook; every
// controller gives none unless the Player's subclass says otherwise) has that frame's step as its deltaPosition; a script
// beside it with OnAnimatorMove gets the call, else with applyRootMotion on the step moves the object through its
// character controller (so walls and floors hold) or its transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // A clip's length comes from its keyframe data; the stand-in's clips carry none.
    public class AnimationClip : Object
    {
        public float length => 0f;
    }

    public sealed class AnimationState
    {
        [NonSerialized] internal bool m_Playing;
        [NonSerialized] float m_StartTime, m_TimeAtStart;

        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public float length => clip != null ? clip.length : 0f;

        internal void Begin() { m_Playing = true; m_StartTime = Time.time; m_TimeAtStart = 0f; }
        public float time
        {
            get => m_Playing ? m_TimeAtStart + (Time.time - m_StartTime) * speed : m_TimeAtStart;
            set { m_TimeAtStart = value; m_StartTime = Time.time; }
        }

        // A state stops once its clip has played through.
        internal bool Running
        {
            get
            {
                if (m_Playing && !(speed >= 0f ? time < length : time > 0f)) m_Playing = false;
                return m_Playing;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string name] => m_States.Find(s => s.name == name);
        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState { clip = clip, name = newName });
        }

        public bool isPlaying => m_States.Exists(s => s.Running);
        public bool IsPlaying(string name) => this[name]?.Running ?? false;

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string animation)
        {
            var st = this[animation];
            if (st == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var s in m_States) if (s != st && s.layer == st.layer) s.m_Playing = false;
            st.Begin();
            return true;
        }

        // Without frames of animation to wait on, a queued clip starts at once unless others still run.
        public AnimationState PlayQueued(string animation)
        {
            var st = this[animation];
            if (st != null && !isPlaying) Play(animation);
            return st;
        }

        public void Stop() { foreach (var s in m_States) s.m_Playing = false; }
    }

    public class RuntimeAnimatorController : Object
    {
        // Stand-in hook (not Unity API): the velocity, in metres a second in the animated object's own frame, at which the
        // controller's clips move the root for the animator's parameters as they stand; none without clips that move it.
        protected internal virtual Vector3 RootVelocity(Animator animator) => Vector3.zero;
    }

    public class Avatar : Object
    {
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        // Parameters, layer weights and the current state are runtime state: a copy starts from the defaults.
        [NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        [NonSerialized] readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        [NonSerialized] string m_State;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        // The root's step in the last animation update (world space); no clip turns it.
        [NonSerialized] Vector3 m_DeltaPosition;
        public Vector3 deltaPosition => m_DeltaPosition;
        public Quaternion deltaRotation => Quaternion.identity;
        public int layerCount => runtimeAnimatorController != null ? 1 : 0;

        T Get<T>(string name) => m_Params.TryGetValue(name, out var v) && v is T t ? t : default;
        public void SetFloat(string name, float value) => m_Params[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetBool(string name, bool value) => m_Params[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetInteger(string name, int value) => m_Params[name] = value;
        public void SetTrigger(string name) => m_Params[name] = true;

        public void SetLayerWeight(int layerIndex, float weight) => m_LayerWeights[layerIndex] = weight;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => m_State = stateName;

        // The controller carries no states with clips, so no clip is ever playing.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) => 0;

        // The animation update of the loaded scenes' active, enabled animators that have a controller: the root's step for
        // dt, then OnAnimatorMove on the scripts beside the animator, or (with none) the step applied as root motion.
        internal static void UpdateAll(float dt)
        {
            var animators = new List<Animator>();
            foreach (var go in Engine.Objects)
                if (!go.m_Destroyed && go.activeInHierarchy && go.InScene)
                    foreach (var c in go.m_Components) if (c is Animator a && !a.m_Destroyed && a.m_Enabled && a.runtimeAnimatorController != null) animators.Add(a);
            foreach (var a in animators)
            {
                if (a.m_Destroyed || !a.gameObject.activeInHierarchy) continue;
                a.m_DeltaPosition = a.transform.rotation * a.runtimeAnimatorController.RootVelocity(a) * dt;
                bool handled = false;
                foreach (var c in a.gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Enabled && Engine.FindMethod(mb.GetType(), "OnAnimatorMove", 0) != null)
                    {
                        handled = true;
                        Engine.Call(mb, "OnAnimatorMove");
                    }
                if (handled || !a.applyRootMotion || a.m_DeltaPosition == Vector3.zero) continue;
                var controller = a.GetComponent<CharacterController>();
                if (controller != null && controller.enabled) controller.Move(a.m_DeltaPosition);
                else a.transform.position += a.m_DeltaPosition;
            }
        }
    }
}

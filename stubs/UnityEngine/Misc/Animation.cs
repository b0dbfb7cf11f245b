// Stand-in for Unity's legacy Animation (with AnimationState, AnimationClip, PlayMode, QueueMode) and Animator: they record what is asked to play; nothing animates.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] float m_FrameRate = 60f;
        [SerializeField] WrapMode m_WrapMode;

        // Settable here (a stand-in extension) so a scene can give its clips a length.
        public float length { get { return m_Length; } set { m_Length = value; } }
        public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
    }

    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip; this.name = name; speed = 1f; weight = 1f;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; }
        public float time { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }
        public float normalizedSpeed
        {
            get { float l = length; return l > 0f ? speed / l : 0f; }
            set { speed = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] List<string> m_ClipNames = new List<string>();
        [SerializeField] bool m_PlayAutomatically = true;
        [SerializeField] WrapMode m_WrapMode;
        [NonSerialized] List<AnimationState> m_States;
        [NonSerialized] int m_StatesOwner;
        [NonSerialized] List<string> m_Queue = new List<string>();

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        // Runtime states, one per added clip (plus the default clip), rebuilt for a copy made by Instantiate.
        List<AnimationState> States
        {
            get
            {
                if (m_States == null || m_StatesOwner != GetInstanceID())
                {
                    m_States = new List<AnimationState>();
                    m_StatesOwner = GetInstanceID();
                    m_Queue = new List<string>();
                    if (m_Clips == null) m_Clips = new List<AnimationClip>();
                    if (m_ClipNames == null) m_ClipNames = new List<string>();
                    for (int i = 0; i < m_Clips.Count; i++)
                        m_States.Add(new AnimationState(m_Clips[i], i < m_ClipNames.Count ? m_ClipNames[i] : m_Clips[i] != null ? m_Clips[i].name : ""));
                }
                if (m_Clip != null && Find(m_States, m_Clip.name) == null && !m_States.Exists(s => ReferenceEquals(s.clip, m_Clip)))
                    m_States.Add(new AnimationState(m_Clip, m_Clip.name));
                return m_States;
            }
        }

        static AnimationState Find(List<AnimationState> states, string name)
        {
            foreach (AnimationState s in states) if (s.name == name) return s;
            return null;
        }

        public AnimationState this[string name] { get { return Find(States, name); } }

        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

        public int GetClipCount() { return States.Count; }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            List<AnimationState> states = States;
            AnimationState old = Find(states, newName);
            int at = m_ClipNames.IndexOf(newName);
            if (at >= 0) { m_Clips[at] = clip; }
            else { m_Clips.Add(clip); m_ClipNames.Add(newName); }
            if (old != null) states.Remove(old);
            states.Add(new AnimationState(clip, newName));
        }

        public void RemoveClip(string clipName)
        {
            int at = m_ClipNames.IndexOf(clipName);
            if (at >= 0) { m_Clips.RemoveAt(at); m_ClipNames.RemoveAt(at); }
            AnimationState s = this[clipName];
            if (s != null) States.Remove(s);
        }

        public bool isPlaying { get { foreach (AnimationState s in States) if (s.enabled) return true; return false; } }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return (s != null && s.enabled) || m_Queue.Contains(name);
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return m_Clip != null && Play(m_Clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = this[animation];
            if (target == null) return false;
            foreach (AnimationState s in States)
                if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer)) { s.enabled = false; s.time = 0f; }
            m_Queue.Clear();
            target.enabled = true;
            target.time = 0f;
            return true;
        }

        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        // Plays at once when nothing plays (or PlayNow is asked); otherwise it is recorded as queued.
        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
            else m_Queue.Add(animation);
            return s;
        }

        public void Stop()
        {
            foreach (AnimationState s in States) { s.enabled = false; s.time = 0f; }
            m_Queue.Clear();
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) { s.enabled = false; s.time = 0f; }
            m_Queue.RemoveAll(q => q == name);
        }

        public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] float m_Speed = 1f;
        [NonSerialized] Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        Dictionary<string, object> Parameters { get { return m_Parameters ?? (m_Parameters = new Dictionary<string, object>()); } }

        T Get<T>(string name)
        {
            object v;
            return Parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetTrigger(string name) { Parameters[name] = true; }
        public void ResetTrigger(string name) { Parameters[name] = false; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { }
    }
}

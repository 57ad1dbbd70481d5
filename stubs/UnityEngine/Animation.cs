// Stand-in for Unity's Animation, AnimationState, AnimationClip, WrapMode and PlayMode: states advance with time; nothing is posed or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WrapMode also has Clamp, equal to Once, and PingPong, which plays back and forth;
    /// this stub declares neither.
    /// </summary>
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        ClampForever = 8
    }

    /// <summary>
    /// Unity's PlayMode also has StopSameLayer; only StopAll is declared here.
    /// </summary>
    public enum PlayMode
    {
        StopAll = 4
    }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode;

        // Seconds; read-only in Unity, set here by whoever builds the clip.
        public float length { get; set; }
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public float time;
        public float speed = 1f;
        public float weight;
        public bool enabled;
        public WrapMode wrapMode;
        internal AnimationClip m_clip;

        public AnimationClip clip
        {
            get { return m_clip; }
        }

        public float length
        {
            get { return m_clip != null ? m_clip.length : 0f; }
        }
    }

    public sealed class Animation : Behaviour
    {
        List<AnimationState> m_states = new List<AnimationState>();
        WrapMode m_wrapMode;
        bool m_autoPlayChecked;

        public AnimationClip clip;
        public bool playAutomatically = true;

        // Setting it sets the wrap mode of every state, as Unity does.
        public WrapMode wrapMode
        {
            get { return m_wrapMode; }
            set
            {
                m_wrapMode = value;
                foreach (AnimationState s in m_states)
                {
                    s.wrapMode = value;
                }
            }
        }

        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_states)
                {
                    if (s.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in m_states)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        // A clip added under another name is kept as a copy carrying that name, so clip.name finds its state.
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("Animation.AddClip: the clip is null.");
                return;
            }
            AnimationClip kept = clip;
            if (clip.name != newName)
            {
                kept = new AnimationClip();
                kept.name = newName;
                kept.length = clip.length;
                kept.wrapMode = clip.wrapMode;
            }
            AnimationState state = Find(newName);
            if (state == null)
            {
                state = new AnimationState();
                state.name = newName;
                m_states.Add(state);
            }
            state.m_clip = kept;
            state.wrapMode = kept.wrapMode;
            state.time = 0f;
            state.enabled = false;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        // Stops the others: every state is on the same layer here.
        public bool Play(string animation)
        {
            if (clip != null && clip.name == animation && Find(animation) == null)
            {
                AddClip(clip, animation);
            }
            AnimationState state = Find(animation);
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in m_states)
            {
                if (s != state && s.enabled)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
            if (!state.enabled)
            {
                state.enabled = true;
                state.time = 0f;
            }
            state.weight = 1f;
            return true;
        }

        // No blending: the state plays at once.
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            // The mode argument is ignored too, so every other state is always stopped, as Play
            // does.
            Play(animation);
        }

        // Stops and rewinds every state.
        public void Stop()
        {
            foreach (AnimationState s in m_states)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            return s != null && s.enabled;
        }

        // Poses the model at the current state times: there is no model, so nothing to do.
        public void Sample()
        {
        }

        WrapMode EffectiveWrap(AnimationState s)
        {
            WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : m_wrapMode;
            return w == WrapMode.Default ? WrapMode.Once : w;
        }

        void Advance(float deltaTime)
        {
            if (!m_autoPlayChecked)
            {
                m_autoPlayChecked = true;
                if (playAutomatically && clip != null)
                {
                    Play();
                }
            }
            foreach (AnimationState s in m_states)
            {
                if (!s.enabled)
                {
                    continue;
                }
                s.time += deltaTime * s.speed;
                if (EffectiveWrap(s) == WrapMode.Once && s.time >= s.length)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }

        // Called by the host once a frame, after Update.
        internal static void UpdateAll(float deltaTime)
        {
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    Animation a = c as Animation;
                    if (a != null && a.enabled && !a.m_destroyed)
                    {
                        a.Advance(deltaTime);
                    }
                }
            }
        }
    }
}

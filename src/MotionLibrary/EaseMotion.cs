using System;
using System.Collections.Generic;
using UnityEngine;

namespace MotionLibrary
{
    /// <summary>
    /// The tween engine. Start makes a motion of type T with its timing and callbacks, the motion's
    /// builder (positionMove, colorTo, ...) sets the target and registers it here, and a hidden
    /// runner object then advances every registered motion once a frame.
    /// </summary>
    public static class EaseMotion
    {
        static EaseMotionRunner s_runner;

        /// <summary>
        /// ignoreTimeScale false: the motion runs on Time.deltaTime. The game pauses with
        /// Timer.timeScale, not Time.timeScale, so menus still animate while the game is paused.
        /// ignoreTimeScale true: the motion runs on real time (Time.realtimeSinceStartup), so it
        /// also runs when Time.timeScale is 0.
        /// autoRemove true: the motion is unregistered when it finishes; false keeps it, idle, until
        /// Stop is called on its target.
        /// onStart runs when the delay is over, onChange after every value written, onComplete once
        /// after the end value is written.
        /// </summary>
        public static T Start<T>(float duration, Ease.Easing easing = null, float delay = 0f, bool ignoreTimeScale = false, bool autoRemove = true, Action<Motion> onStart = null, Action<Motion> onComplete = null, Action<Motion> onChange = null) where T : Motion, new()
        {
            T motion = new T();
            motion.duration = duration;
            motion.easing = easing;
            motion.delay = delay;
            motion.ignoreTimeScale = ignoreTimeScale;
            motion.autoRemove = autoRemove;
            motion.OnStart = onStart;
            motion.OnComplete = onComplete;
            motion.OnChange = onChange;
            return motion;
        }

        /// <summary>
        /// Registers a motion whose target, start and end are set. A motion already registered is
        /// not added twice.
        /// </summary>
        public static void AddMotionByObject(Motion motion)
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("EaseMotion");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<EaseMotionRunner>();
            }
            if (!s_runner.motions.Contains(motion))
            {
                motion.removed = false;
                s_runner.motions.Add(motion);
            }
        }

        /// <summary>
        /// Removes every motion on target where it stands, without writing its end value and
        /// without calling onComplete.
        /// </summary>
        public static void Stop(object target)
        {
            foreach (Motion motion in Find(target))
            {
                Remove(motion);
            }
        }

        /// <summary>
        /// Pauses the motions of class T on target that tween the property wapperPropertyFlag
        /// (the int of T's Flag).
        /// </summary>
        public static void Pause<T>(object target, int wapperPropertyFlag) where T : Motion
        {
            foreach (Motion motion in Find(target))
            {
                if (motion is T && motion.wapperPropertyFlag == wapperPropertyFlag)
                {
                    motion.isPaused = true;
                }
            }
        }

        public static void Resume(object target)
        {
            foreach (Motion motion in Find(target))
            {
                motion.isPaused = false;
            }
        }

        static List<Motion> Find(object target)
        {
            List<Motion> found = new List<Motion>();
            if (s_runner != null)
            {
                foreach (Motion motion in s_runner.motions)
                {
                    if (ReferenceEquals(motion.target, target))
                    {
                        found.Add(motion);
                    }
                }
            }
            return found;
        }

        internal static void Remove(Motion motion)
        {
            motion.removed = true;
            if (s_runner != null)
            {
                s_runner.motions.Remove(motion);
            }
        }
    }
}

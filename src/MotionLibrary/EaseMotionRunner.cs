using System.Collections.Generic;
using UnityEngine;

namespace MotionLibrary
{
    /// <summary>
    /// The hidden object EaseMotion creates on demand. It holds the registered motions, so they go
    /// away with it, and advances them every frame.
    /// </summary>
    class EaseMotionRunner : MonoBehaviour
    {
        internal List<Motion> motions = new List<Motion>();

        float mLastRealtime;

        void Awake()
        {
            mLastRealtime = Time.realtimeSinceStartup;
        }

        void Update()
        {
            float realtime = Time.realtimeSinceStartup;
            float realDelta = realtime - mLastRealtime;
            mLastRealtime = realtime;
            if (realDelta < 0f)
            {
                realDelta = 0f;
            }

            // A copy, because callbacks may start or stop motions while this loop runs.
            foreach (Motion motion in motions.ToArray())
            {
                if (motion.removed || motion.isPaused || motion.isComplete)
                {
                    continue;
                }
                // A destroyed target ends its motions quietly.
                Object unityTarget = motion.target as Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                {
                    EaseMotion.Remove(motion);
                    continue;
                }
                if (motion.Step(motion.ignoreTimeScale ? realDelta : Time.deltaTime))
                {
                    if (motion.autoRemove)
                    {
                        EaseMotion.Remove(motion);
                    }
                    if (motion.OnComplete != null)
                    {
                        motion.OnComplete(motion);
                    }
                }
            }
        }
    }
}

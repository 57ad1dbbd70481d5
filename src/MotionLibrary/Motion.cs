using System;
using UnityEngine;

namespace MotionLibrary
{
    /// <summary>
    /// One running tween. EaseMotion.Start fills in the timing and callbacks, a subclass builder
    /// fills in target, type, start and end and hands the motion to EaseMotion.AddMotionByObject.
    /// The subclass reads and writes the target's property through the two abstract methods.
    /// </summary>
    public abstract class Motion
    {
        public object target;
        public MotionType type;
        public PropertyType propertyType;
        public object start;
        public object end;
        // The subclass's Flag as an int; it names a property only together with the motion's class.
        public int wapperPropertyFlag;

        public float duration;
        public float delay;
        public Ease.Easing easing;
        // True: the motion runs on real time, so it keeps going when the time scale is 0.
        public bool ignoreTimeScale;
        // False: a finished motion stays registered (idle) until EaseMotion.Stop on its target.
        public bool autoRemove = true;
        public bool isPaused;
        public bool isComplete;
        // Seconds since the motion began, after its delay; at most duration.
        public float time;

        public Action<Motion> OnStart;
        public Action<Motion> OnComplete;
        public Action<Motion> OnChange;

        bool mBegun;
        float mWaited;
        internal bool removed;

        protected abstract void SetOutputToTargetProperty(object target, object output);

        protected abstract object GetInputTargetProperty(object target);

        /// <summary>
        /// Advances the motion by deltaTime and writes the new value to the target. Returns true on
        /// the step that writes the end value.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            if (!mBegun)
            {
                mWaited += deltaTime;
                if (mWaited < delay)
                {
                    return false;
                }
                // The part of this step that lies past the delay already counts.
                deltaTime = mWaited - delay;
                Begin();
            }

            time += deltaTime;
            if (time > duration)
            {
                time = duration;
            }
            bool finished = time >= duration;
            SetOutputToTargetProperty(target, finished ? end : Evaluate(time / duration));
            if (OnChange != null)
            {
                OnChange(this);
            }
            isComplete = finished;
            return finished;
        }

        // To and From read their missing value from the target now, after the delay, so a motion
        // queued behind another starts where that one left off.
        void Begin()
        {
            mBegun = true;
            time = 0;
            if (type == MotionType.To)
            {
                start = GetInputTargetProperty(target);
            }
            else if (type == MotionType.From)
            {
                end = GetInputTargetProperty(target);
            }
            if (OnStart != null)
            {
                OnStart(this);
            }
        }

        object Evaluate(float percent)
        {
            Ease.Easing f = easing != null ? easing : Ease.linear;
            switch (propertyType)
            {
                case PropertyType.Float:
                    return f((float)start, (float)end, percent);
                case PropertyType.Vector2:
                {
                    Vector2 a = (Vector2)start;
                    Vector2 b = (Vector2)end;
                    return new Vector2(f(a.x, b.x, percent), f(a.y, b.y, percent));
                }
                case PropertyType.Vector3:
                {
                    Vector3 a = (Vector3)start;
                    Vector3 b = (Vector3)end;
                    return new Vector3(f(a.x, b.x, percent), f(a.y, b.y, percent), f(a.z, b.z, percent));
                }
                case PropertyType.Color:
                {
                    Color a = (Color)start;
                    Color b = (Color)end;
                    return new Color(f(a.r, b.r, percent), f(a.g, b.g, percent), f(a.b, b.b, percent), f(a.a, b.a, percent));
                }
                case PropertyType.Quaternion:
                {
                    Quaternion a = (Quaternion)start;
                    Quaternion b = (Quaternion)end;
                    // Blend along the shorter way, then scale back to unit length.
                    if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f)
                    {
                        b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                    }
                    float x = f(a.x, b.x, percent);
                    float y = f(a.y, b.y, percent);
                    float z = f(a.z, b.z, percent);
                    float w = f(a.w, b.w, percent);
                    float length = Mathf.Sqrt(x * x + y * y + z * z + w * w);
                    if (length < 1e-6f)
                    {
                        return b;
                    }
                    return new Quaternion(x / length, y / length, z / length, w / length);
                }
            }
            return end;
        }
    }
}

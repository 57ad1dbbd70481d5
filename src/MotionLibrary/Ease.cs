namespace MotionLibrary
{
    /// <summary>
    /// Easing functions. Each returns the value between start and end for a percent in 0..1; the
    /// Back curves overshoot a little past end (OutBack) or both ends (InOutBack).
    /// </summary>
    public static class Ease
    {
        public delegate float Easing(float start, float end, float percent);

        // How far the Back curves overshoot.
        const float BackOvershoot = 1.70158f;

        public static float linear(float start, float end, float percent)
        {
            return start + (end - start) * percent;
        }

        public static float InOutQuart(float start, float end, float percent)
        {
            float change = end - start;
            float t = percent * 2f;
            if (t < 1f)
            {
                return start + change * 0.5f * t * t * t * t;
            }
            t -= 2f;
            return start - change * 0.5f * (t * t * t * t - 2f);
        }

        public static float OutBack(float start, float end, float percent)
        {
            float s = BackOvershoot;
            float t = percent - 1f;
            return start + (end - start) * (t * t * ((s + 1f) * t + s) + 1f);
        }

        public static float InOutBack(float start, float end, float percent)
        {
            float change = end - start;
            float s = BackOvershoot * 1.525f;
            float t = percent * 2f;
            if (t < 1f)
            {
                return start + change * 0.5f * (t * t * ((s + 1f) * t - s));
            }
            t -= 2f;
            return start + change * 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
        }
    }
}

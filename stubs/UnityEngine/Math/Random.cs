// Stand-in for Unity's Random: one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private const int Steps = 1 << 24;
        private static readonly System.Random sGenerator = new System.Random();

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (float)sGenerator.Next(Steps + 1) / Steps; }
        }

        // The maximum is excluded; min when min == max. A max below min gives (max, min].
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return min + sGenerator.Next(max - min);
            }
            if (min > max)
            {
                return min - sGenerator.Next(min - max);
            }
            return min;
        }

        // The maximum is included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}

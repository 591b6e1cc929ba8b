// Part of the stand-in for Unity (not Unity): UnityEngine.Random over one System.Random, seedable with InitState.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        public static float value => (float)s_Random.NextDouble();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
                return minInclusive;
            return s_Random.Next(minInclusive, maxExclusive);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                        return v;
                }
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                        return v;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = insideUnitSphere;
                    if (v.sqrMagnitude > 1E-04f)
                        return v.normalized;
                }
            }
        }
    }
}

// Stand-in for UnityEngine.Random (Unity engine math), written for this project.
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = System.Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        /// <summary>
        /// Unity's generator also exposes its full internal state through Random.state, but this
        /// stub has no such property. Its seeded sequence comes from System.Random, so any given
        /// seed yields numbers that differ from what Unity produces for the same seed, even though
        /// reseeding still repeats the stub's own sequence.
        /// </summary>
        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        // Inclusive of both 0 and 1: Next() lies in [0, int.MaxValue - 1].
        public static float value { get { return (float)(s_Rng.Next() / (double)(int.MaxValue - 1)); } }

        // Inclusive of both ends.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min inclusive, max exclusive; min when they are equal; (max, min] when min > max.
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + s_Rng.NextInt64((long)max - min));
            if (min > max) return (int)(min - s_Rng.NextInt64((long)min - max));
            return min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = insideUnitSphere;
                    float sq = p.sqrMagnitude;
                    if (sq > 1e-6f) return p / Mathf.Sqrt(sq);
                }
            }
        }

        // Uniformly distributed rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Rng.NextDouble(), u2 = s_Rng.NextDouble() * 2 * System.Math.PI, u3 = s_Rng.NextDouble() * 2 * System.Math.PI;
                double a = System.Math.Sqrt(1 - u1), b = System.Math.Sqrt(u1);
                return new Quaternion((float)(a * System.Math.Sin(u2)), (float)(a * System.Math.Cos(u2)),
                    (float)(b * System.Math.Sin(u3)), (float)(b * System.Math.Cos(u3)));
            }
        }
    }
}

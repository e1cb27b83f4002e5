// Stand-in for the Unity engine (UnityEngine): Mathf (float math, Perlin noise) and Random (seedable).
namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Epsilon = float.Epsilon;
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f) { return System.Math.Abs(f); }
		public static int Abs(int value) { return System.Math.Abs(value); }
		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Cos(float f) { return (float)System.Math.Cos(f); }
		public static float Asin(float f) { return (float)System.Math.Asin(f); }
		public static float Acos(float f) { return (float)System.Math.Acos(f); }
		public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
		// Unity rounds halves to the even number.
		public static float Round(float f) { return (float)System.Math.Round(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f);
		}

		// Classic gradient (Perlin) noise in two dimensions, scaled into 0..1.
		static readonly int[] perm = BuildPermutation();

		static int[] BuildPermutation()
		{
			int[] p = new int[512];
			System.Random rng = new System.Random(151);
			int[] basis = new int[256];
			for (int i = 0; i < 256; i++) basis[i] = i;
			for (int i = 255; i > 0; i--)
			{
				int j = rng.Next(i + 1);
				int t = basis[i]; basis[i] = basis[j]; basis[j] = t;
			}
			for (int i = 0; i < 512; i++) p[i] = basis[i & 255];
			return p;
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

		static float Grad(int hash, float x, float y)
		{
			switch (hash & 7)
			{
				case 0: return x + y;
				case 1: return -x + y;
				case 2: return x - y;
				case 3: return -x - y;
				case 4: return x;
				case 5: return -x;
				case 6: return y;
				default: return -y;
			}
		}

		/// <summary>
		/// The result is clamped to 0..1 here, while Unity's can fall slightly below 0 or above 1.
		/// </summary>
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)System.Math.Floor(x), yi = (int)System.Math.Floor(y);
			float xf = x - xi, yf = y - yi;
			xi &= 255; yi &= 255;
			float u = Fade(xf), v = Fade(yf);
			int aa = perm[perm[xi] + yi], ab = perm[perm[xi] + yi + 1];
			int ba = perm[perm[xi + 1] + yi], bb = perm[perm[xi + 1] + yi + 1];
			float x1 = Lerp(Grad(aa, xf, yf), Grad(ba, xf - 1f, yf), u);
			float x2 = Lerp(Grad(ab, xf, yf - 1f), Grad(bb, xf - 1f, yf - 1f), u);
			// The raw value lies within -1..1.
			return Clamp01((Lerp(x1, x2, v) + 1f) * 0.5f);
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>
		/// Seeding gives the sequence of System.Random, so a seed does not reproduce the numbers
		/// Unity gives for the same seed.
		/// </summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }

		// 0..1, both ends included.
		public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min included, max excluded (min when max <= min).
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = rng.NextDouble() * 2.0 * System.Math.PI;
				double radius = System.Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
			}
		}
	}
}

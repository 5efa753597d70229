// Stand-in for Unity's Random: seedable, the same sequence on every run.
namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed;
		static System.Random rng = new System.Random(0);

		public static int seed { get { return currentSeed; } set { currentSeed = value; rng = new System.Random(value); } }

		public static float value { get { return (float)rng.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}

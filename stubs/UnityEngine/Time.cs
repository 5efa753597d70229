// Stand-in for Unity's Time: simulated, a fixed 0.02 s step per frame.
namespace UnityEngine
{
	public static class Time
	{
		internal const float fixedStep = 0.02f;
		internal static double timeD, unscaledD;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return fixedStep * timeScale; } }
		public static float time { get { return (float)timeD; } }

		internal static void Advance()
		{
			timeD += deltaTime;
			unscaledD += fixedStep;
		}

		internal static void Reset()
		{
			timeD = unscaledD = 0;
			timeScale = 1f;
		}
	}
}

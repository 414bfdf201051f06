// Stand-in for UnityEngine.Time (Unity 4 engine): the clock EngineLoop.Step advances. Game time
// runs at timeScale, real time does not.
namespace UnityEngine
{
	public sealed class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; } = 0.02f;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		internal static int frameCount;

		internal static void Reset()
		{
			deltaTime = 0;
			time = 0;
			realtimeSinceStartup = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}

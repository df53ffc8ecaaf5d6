// Stand-in for the Unity engine (UnityEngine.Time): frame time, advanced by StandIn.Engine.Step (real time too, so runs repeat exactly).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float dt)
		{
			frameCount++;
			// Uncapped here; Unity limits deltaTime to Time.maximumDeltaTime.
			deltaTime = dt * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}

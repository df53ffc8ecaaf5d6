using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine with empty saved prefs for each test, and frames to run.
static class TestWorld
{
	public static void Fresh()
	{
		Engine.Reset();
		Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-prefs.json");
		File.Delete(Engine.PlayerPrefsPath);
	}

	public static void Frames(int count, float dt = 1f / 30f)
	{
		for (int i = 0; i < count; i++)
			Engine.Step(dt);
	}
}

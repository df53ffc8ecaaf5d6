using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine with empty saved prefs for each test, frames to run, and the start program run on
// given input with what it prints captured.
static class TestWorld
{
	public static void Fresh()
	{
		// The process id keeps separate test processes from sharing one prefs file.
		Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json");
		File.Delete(Engine.PlayerPrefsPath);
		// the tutorial seen, so that the game opens on the map (FirstLaunch() starts with no prefs at all)
		File.WriteAllText(Engine.PlayerPrefsPath, "{\"int\": {\"HasSeenTutorial\": 1}}");
		Restart();
	}

	public static void FirstLaunch()
	{
		// Fresh sets the prefs path; deleting the file afterwards leaves no prefs at all.
		Fresh();
		File.Delete(Engine.PlayerPrefsPath);
		Restart();
	}

	// As if the game were started again: the scene is gone, the saved prefs stay; the same random numbers each time.
	public static void Restart()
	{
		Engine.Reset();
		// A fixed seed makes each run replay the same random numbers.
		UnityEngine.Random.seed = 1;
		// Clears handlers left by an earlier test, such as a tutorial subscribed directly.
		GameEventManager.Instance.OnGameEvent = null;
	}

	/// <summary>
	/// The default step is 30 frames a second, so 200 frames is about 6.7 seconds.
	/// </summary>
	public static void Frames(int count, float dt = 1f / 30f)
	{
		for (int i = 0; i < count; i++)
			Engine.Step(dt);
	}

	public static string Run(params string[] input)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			Assert.Equal(0, Program.Main(input));
		}
		finally
		{
			// Restored in finally so that a failing run does not leave the console redirected.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// Loading screen to the main menu over the map.
	public static string Boot()
	{
		return Run("frames", "200");
	}
}

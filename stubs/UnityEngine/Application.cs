// Stand-in for the Unity engine (UnityEngine.Application): a playing build, not the editor; Quit and OpenURL are recorded in StandIn.Engine.
using StandIn;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get { return ""; } }

		public static void Quit() { Engine.QuitRequested = true; }
		public static void OpenURL(string url) { Engine.OpenedURL = url; }
	}
}

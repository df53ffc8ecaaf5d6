// Stand-in for the Unity engine (UnityEngine.Screen): a fixed 640x960 portrait phone screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
		public static int sleepTimeout = -2;
	}
}

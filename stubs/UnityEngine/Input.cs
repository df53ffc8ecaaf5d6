// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode): device input as fed by StandIn.Engine (PressKey, Touch, Acceleration).
using StandIn;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.s_KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Engine.s_KeysUp.Contains(key); }

		public static Vector3 mousePosition { get { return Engine.s_MousePosition; } }
		/// <summary>
		/// This is true only for button 0, and only in the frame a tap begins. Unity also reports
		/// real clicks and the other buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.s_TapPhase == 1; }

		public static int touchCount { get { return Engine.s_TapPhase != 0 ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
			return new Touch { fingerId = 0, position = Engine.s_MousePosition, phase = Engine.s_TapPhase == 1 ? TouchPhase.Began : TouchPhase.Ended };
		}

		public static Vector3 acceleration { get { return Engine.Acceleration; } }
	}
}

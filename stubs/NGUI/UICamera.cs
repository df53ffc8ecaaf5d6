// Stand-in for NGUI 2.x (UICamera, customised fork): the event cameras, the touch being handled, and the fork's screen fade; StandIn.UITap delivers taps.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
	}

	// Enabled UICameras, the last enabled last.
	internal static List<UICamera> list = new List<UICamera>();

	public static MouseOrTouch currentTouch;
	public static Camera currentCamera;
	public static RaycastHit lastHit;

	/// <summary>Fork: how far the screen is faded (0 none, 1 full), and the color to fade to instead of the default.</summary>
	public static float FadeAmount { get; set; }
	public static Color? CustomFadeColor { get; set; }

	void OnEnable () { list.Add(this); }

	void OnDisable () { list.Remove(this); }

	internal float depth { get { return camera != null ? camera.depth : 0f; } }

	/// <summary>Fork: the enabled UICamera drawn last (highest camera depth): the one of the top view.</summary>
	public static UICamera TopMainViewCamera
	{
		get
		{
			UICamera top = null;
			foreach (UICamera cam in list)
				if (top == null || cam.depth >= top.depth) top = cam;
			return top;
		}
	}

	/// <summary>The first enabled UICamera whose camera draws the layer.</summary>
	public static UICamera FindCameraForLayer (int layer)
	{
		foreach (UICamera cam in list)
			if (cam.camera != null && (cam.camera.cullingMask & (1 << layer)) != 0) return cam;
		return null;
	}

	/// <summary>Fork: the nearest collider this camera sees along the ray, leaving out the colliders of one object.</summary>
	public bool RaycastPastObject (Ray ray, GameObject past, out RaycastHit hit)
	{
		Collider[] skip = past.GetComponents<Collider>();
		bool[] wasEnabled = new bool[skip.Length];
		for (int i = 0; i < skip.Length; ++i)
		{
			wasEnabled[i] = skip[i].enabled;
			skip[i].enabled = false;
		}
		bool found = Raycast(ray, out hit);
		for (int i = 0; i < skip.Length; ++i) skip[i].enabled = wasEnabled[i];
		return found;
	}

	internal bool Raycast (Ray ray, out RaycastHit hit)
	{
		return Physics.Raycast(ray, out hit, float.MaxValue, camera.cullingMask);
	}
}

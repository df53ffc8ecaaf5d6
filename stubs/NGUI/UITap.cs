// Stand-in for the touch handling of NGUI 2.x's UICamera: the start program (not Unity API) taps or drags a named object, and the object gets NGUI's messages.
using UnityEngine;

namespace StandIn
{
	public static class UITap
	{
		/// <summary>Taps the active object of that name that has an enabled collider (on the topmost camera if several); false if there is none.</summary>
		public static bool TapNamed (string name)
		{
			GameObject best = null;
			float bestDepth = 0f;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!c.enabled || c.gameObject.name != name) continue;
				UICamera cam = UICamera.FindCameraForLayer(c.gameObject.layer);
				float depth = cam != null ? cam.depth : float.MinValue;
				if (best == null || depth >= bestDepth)
				{
					best = c.gameObject;
					bestDepth = depth;
				}
			}
			if (best == null) return false;
			Tap(best);
			return true;
		}

		/// <summary>Taps the object itself, at the middle of its collider on the screen of the UICamera that draws its layer.</summary>
		public static void Tap (GameObject go)
		{
			// NGUI would send these to whatever collider its raycast hits first. Here the object
			// gets them even when another collider lies in front of it.
			Press(go);
			Release(go);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>A touch goes down on the object (at the middle of its collider on the screen of its UICamera).</summary>
		public static void Press (GameObject go)
		{
			UICamera cam = UICamera.FindCameraForLayer(go.layer);
			Camera camera = cam != null ? cam.camera : Camera.main;
			Collider c = go.collider;
			Vector2 pos = Vector2.zero;
			RaycastHit hit = new RaycastHit();
			if (camera != null)
			{
				pos = camera.WorldToScreenPoint(c != null ? c.bounds.center : go.transform.position);
				if (c != null) c.Raycast(camera.ScreenPointToRay(pos), out hit, float.MaxValue);
			}
			Deliver(go, camera, pos, hit);
		}

		/// <summary>The touch on the object moves by delta (screen pixels) in this frame.</summary>
		public static void Drag (GameObject go, Vector2 delta)
		{
			UICamera.currentTouch.pos += delta;
			UICamera.currentTouch.totalDelta += delta;
			Engine.s_MousePosition = UICamera.currentTouch.pos;
			go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The touch on the object goes up.</summary>
		public static void Release (GameObject go)
		{
			Vector2 pos = UICamera.currentTouch.pos;
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnReleaseAtPos", pos, SendMessageOptions.DontRequireReceiver);
			UICamera.currentTouch = null;
		}

		// As NGUI does for a touch that goes down: the touch is current, then press.
		static void Deliver (GameObject go, Camera camera, Vector2 pos, RaycastHit hit)
		{
			UICamera.currentTouch = new UICamera.MouseOrTouch();
			UICamera.currentTouch.pos = pos;
			UICamera.currentCamera = camera;
			UICamera.lastHit = hit;
			Engine.s_MousePosition = pos;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPressAtPos", pos, SendMessageOptions.DontRequireReceiver);
		}
	}
}

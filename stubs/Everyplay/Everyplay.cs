// Stand-in for the Everyplay SDK (Everyplay, and the maker's EveryplayManager): nothing is recorded, so the sharing screen has nothing to show and closes at once.
using UnityEngine;

public class Everyplay : MonoBehaviour
{
	public delegate void UploadDidStartDelegate (int videoId);
	public delegate void WasClosedDelegate ();

	public UploadDidStartDelegate UploadDidStart;
	public WasClosedDelegate WasClosed;

	static Everyplay instance;

	public static Everyplay SharedInstance
	{
		get
		{
			if (instance == null) instance = new GameObject("Everyplay").AddComponent<Everyplay>();
			return instance;
		}
	}
}

public class EveryplayManager
{
	public void PauseRecording () { }

	public void ResumeRecording () { }

	public void StopRecordingIfRecording () { }

	/// <summary>No video was recorded: the sharing screen closes without an upload.</summary>
	public void ShowSharingModal ()
	{
		Everyplay everyplay = Everyplay.SharedInstance;
		if (everyplay.WasClosed != null) everyplay.WasClosed();
	}
}

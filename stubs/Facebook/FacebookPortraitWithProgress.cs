// Stand-in for the maker's Facebook portrait widget: shows its progress object while a portrait loads; none arrives here, so the progress hides again.
using UnityEngine;

public class FacebookPortraitWithProgress : MonoBehaviour
{
	public GameObject progress;

	public void Load (string facebookId)
	{
		progress.SetActive(true);
		StartCoroutine(new FacebookClient().LoadPortrait(facebookId, Loaded));
	}

	void Loaded (object error, Texture2D portrait)
	{
		progress.SetActive(false);
	}
}

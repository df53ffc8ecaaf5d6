// Stand-in for the Unity engine's plain asset types (TextAsset, Font): a text file's contents, a named font placeholder.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		/// <summary>
		/// This is a settable field in this stub; in Unity, TextAsset.text is read-only.
		/// </summary>
		public string text = "";
	}

	public class Font : Object { }
}

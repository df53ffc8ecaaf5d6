// Stand-in for NGUI 2.x (UILocalize, fork with a parameterless OnLocalize): sets the UILabel on its object to the localized text of its key.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	int mVersion = -1;

	void OnEnable ()
	{
		if (NGUILocalization.Localization != null && mVersion != NGUILocalization.version) OnLocalize();
	}

	public void OnLocalize ()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key)) label.text = NGUILocalization.Get(key);
		mVersion = NGUILocalization.version;
	}
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shares the level result to the services it was not shared to yet (one button each, its ID the
/// SocialSharingHelper.ServiceType); closing hands back the ShareViewParams with what was shared.
/// </summary>
public class ShareView : View
{
	public GameObject[] serviceButtons;

	ShareViewParams parameters;

	void ViewInitialize(ShareViewParams p)
	{
		parameters = p;
		for (int i = 0; i < serviceButtons.Length; i++)
			serviceButtons[i].SetActive(!p.shared[i]);
	}

	void Share(UIEvent e)
	{
		FiberCtrl.Pool.Run(ShareCr((SocialSharingHelper.ServiceType)(int)e.payload));
	}

	IEnumerator ShareCr(SocialSharingHelper.ServiceType service)
	{
		MapLevelSession session = Game.Instance.LastMapLevelSession;
		Action<bool> didShare = delegate(bool shared) { parameters.shared[(int)service] |= shared; };
		if (service == SocialSharingHelper.ServiceType.Everyplay)
			yield return SocialSharingHelper.ShowEveryPlayReplay(didShare);
		else
			yield return SocialSharingHelper.PostLevelCompleted(session.Level.id, session.FullPoints, service, didShare);
		ViewInitialize(parameters);
	}

	void ButtonClose(UIEvent e)
	{
		EndModal(parameters);
	}
}

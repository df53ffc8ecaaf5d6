using UnityEngine;

/// <summary>
/// The friends' scores of a level, one row each. They come from the game server's cached scores, which
/// hold none while no player is signed in.
/// </summary>
public class LevelScoreList : MonoBehaviour
{
	public UILabel[] rows;

	public void Initialize(int levelId)
	{
		var scores = Director.LeaderboardManager.GetCachedCloudScores(levelId);
		for (int i = 0; i < rows.Length; i++)
		{
			bool used = scores != null && i < scores.Count;
			rows[i].gameObject.SetActiveRecursively(used);
			if (used)
				rows[i].text = (i + 1) + ". " + scores[i].UserId;
		}
	}
}

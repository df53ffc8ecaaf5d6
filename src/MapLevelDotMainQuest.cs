/*
 * Map dot for a main-quest level that shows its number and switches between enabled and disabled
 * visuals and label colors by unlock state. It shows earned stars and a number-one marker when the
 * logged-in user holds the top cached score, and tints the mission icon. It runs in edit mode,
 * where only the label is set.
 */
using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
public class MapLevelDotMainQuest : MapLevelDot {
	public UISprite[] stars;
	public UILabel label;
	public TextureQuad icon;
	public GameObject enabledRoot;
	public GameObject disabledRoot;
	public GameObject numberOneRoot;

	private Color disabledIconTint = new Color(1f, 1f, 1f, 0.5f);
	private Color enabledLabelColor = new Color(1, 1f, 1f, 1f);
	private Color enabledLabelGradientColor = new Color(1f, 0.9372549f, 0.7764706f, 1f);
	private Color enabledLabelStrokeColor = new Color(0.49411765f, 0.16862746f, 0.06666667f, 1f);
	private Color disabledLabelColor = new Color(0.7411765f, 0.7372549f, 0.7607843f, 1);
	private Color disabledLabelStrokeColor = new Color(0.3254902f, 0.25882354f, 0.4f, 1);

	public void Start() {
		// Start refreshes only in play mode.
		if (!Application.isPlaying) { return; }
		UpdateUI();
	}
	
	public override void UpdateUI() {
		// The label is set before the Director check, so the level number also shows in the
		// editor.
		label.text = LevelId.ToString();
		
		if (Director.Instance == null) { return; }

		// Hidden first so it reappears only if this refresh confirms the top score.
		numberOneRoot.SetActiveRecursively(false);
		
		bool isUnlocked = GetIsUnlocked();

		enabledRoot.SetActiveRecursively(isUnlocked);
		disabledRoot.SetActiveRecursively(!isUnlocked);
		if (isUnlocked) {
			label.useGradient = true;
			label.color = enabledLabelColor;
			label.gradientColorEnd = enabledLabelGradientColor;
			label.strokeColor = enabledLabelStrokeColor;
		} else {
			label.useGradient = false;
			label.color = disabledLabelColor;
			label.strokeColor = disabledLabelStrokeColor;
		}

		MapLevel mapLevel = GetMapLevel();
		if (mapLevel == null) { return; }
		
		MapLevel.PersistableState state = Director.MapLevelDatabase.GetMapLevelState(mapLevel);
		// Stars come from the best score only once the mission is complete. Otherwise none are
		// shown.
		int currStars = (state.missionComplete) ? mapLevel.GetStarsFromScore(state.bestScore) : 0;
		
		for (int i=0;i<this.stars.Length;i++) {
			// Star i shows when currStars > i. For example, 2 stars show stars 0 and 1.
			stars[i].gameObject.active = currStars > i;
		}
		
		if (isUnlocked) {
			// Compares the first cached score with the current cloud user.
			if (FacebookUtils.IsLoggedInAndUserRegistered) {
				List<CloudScore> topScores = Director.LeaderboardManager.GetCachedCloudScores(LevelId);
				if (topScores != null && topScores.Count > 0) {
					if (topScores[0].UserId == Director.CloudClient.CachedMe.CloudId) {
						numberOneRoot.SetActiveRecursively(true);
					}
				}
			}
		}
		
		icon.SetTexture(mapLevel.GetMissionTexture());
		// Locked levels get a half-transparent icon.
		icon.color = isUnlocked ? Color.white : disabledIconTint;
	}
}

/*
 * Modal HUD view for a star combo. Initialization reads a GameEvent, shows its formatted points
 * and picks a localized title from the combo multiplier for the star count. On appear, the sound
 * and animation play only when points exceed 50, then the modal ends with 0.
 */
using System.Collections;

using UnityEngine;

public class HUDStarCombo : View {
	public Animation powerupAnim;
	public UILabel amountLabel;
	public UILabel titleLabel;
	public UILabel commentLabel;

	private int points;

	private int comboMultiplier;

	void ViewInitialize(object param){
		if (!(param is GameEvent)) return;
		GameEvent gameEvent = (GameEvent)param;
		int numStars = gameEvent.amount;
		points = gameEvent.points;
		amountLabel.text = PointsSystem.FormatScore(points);
		comboMultiplier = Player.GetComboMultiplier(numStars);
		switch(comboMultiplier){
		case 2:
			titleLabel.text = Language.Get("NICE_COMBO", "In_Game_Views");
			break;
		case 3:
			titleLabel.text = Language.Get("GREAT_COMBO", "In_Game_Views");
			break;
		case 4:
			titleLabel.text = Language.Get("AWESOME_COMBO", "In_Game_Views");
			break;
		case 5:
			titleLabel.text = Language.Get("INSANE_COMBO", "In_Game_Views");
			break;
		// Any multiplier other than 2 to 5, such as 1, gets the COIN_COMBO title.
		default:
			titleLabel.text = Language.Get("COIN_COMBO", "In_Game_Views");
			break;
		}
	}
	
	void ViewAppear(){
		new Fibers.Fiber(AnimateCr());
	}
	
	IEnumerator AnimateCr(){
		// At 50 points or fewer the view closes at once, with no sound or animation.
		if(points > 50){
			Director.GameSounds.PlayEndStreak(comboMultiplier);
			yield return FiberAnimations.PlayDefaultAnimation(powerupAnim);
		}
		EndModal(0);
	}
}

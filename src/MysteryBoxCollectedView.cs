/*
 * Shows how many mystery boxes were collected, read from a static value set before the view
 * enters, with a singular or plural caption.
 */
using UnityEngine;

public class MysteryBoxCollectedView : View
{
	public static int boxesToDisplay = 0;
	
	public UILabel boxesCount;
	public UILabel mysteryBoxesText;
	
	protected override void OnEnter ()
	{
		boxesCount.text = boxesToDisplay.ToString();
		mysteryBoxesText.text = boxesToDisplay == 1 ? "Mystery box" : "Mystery boxes";
	}
	
  	/// <summary>
  	/// Closing ends the modal with result 0.
  	/// </summary>
  	void Close (UIEvent e)
   	{
		EndModal(0);
   	}
}

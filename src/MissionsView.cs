/*
 * Hides the back and next buttons on init and clears the missions button notification once the
 * view appears.
 */
using UnityEngine;

public class MissionsView : View
{	
	#region inspector
	public Instantiator[] missions;
	
	public Transform backButton;
	public Transform nextButton;
	
	public Instantiator MultiplierBar;
	
	#endregion
	
	void ViewInitialize(System.Object param)
	{
		backButton.gameObject.SetActiveRecursively(false);
		nextButton.gameObject.SetActiveRecursively(false);
	}
	
	void ViewAppear()
	{
		Persistence.MissionsButtonNotificationStatus = Persistence.NotificationStatus.None;
	}
	
	protected override void OnEnter()
	{
		
	}
	
	/// <summary>
	/// The back button closes the view with result 0.
	/// </summary>
	void BackClosed(UIEvent e)
	{
		EndModal(0);	
	}
}

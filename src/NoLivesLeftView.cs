/// <summary>Tells the player that no lives are left; closed with its close button.</summary>
public class NoLivesLeftView : View
{
	void ButtonClose(UIEvent e)
	{
		EndModal(0);
	}
}

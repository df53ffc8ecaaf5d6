/*
 * Modal box whose ViewInitialize ignores its parameters; OK ends it with result 0.
 */
using UnityEngine;

public class TukaMessageBox : View 
{
	public UILabel labelText;

	void ViewInitialize(MessageBoxParams initParams)
	{
	}
    
	void OkButtonPressed(UIEvent e)
	{
		EndModal(0);
	}
}

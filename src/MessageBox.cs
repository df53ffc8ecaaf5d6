/*
 * MessageBoxParams carries the title, body and optional button captions. MessageBox fills its
 * labels from them. A missing OK caption falls back to a localized default. A missing cancel
 * caption hides the cancel button and centers OK. The buttons end the modal with 0 or 1.
 */
using UnityEngine;

public struct MessageBoxParams
{
	public string title;
	public string text;
	public string okText;
	public string cancelText;
	
	public MessageBoxParams(string title, string text, string okText = null, string cancelText = null)
	{
		this.title = title;
		this.text = text;
		this.okText = okText;
		this.cancelText = cancelText;
	}
}

public class MessageBox : View
{
	#region Inspector Variables
	public GameObject okButton;
	public GameObject cancelButton;
	public UILabel labelTitle;
	public UILabel labelText;
	public UILabel okText;
	public UILabel cancelText;
	#endregion

	void ViewInitialize(MessageBoxParams initParams)
	{
		labelTitle.text = initParams.title;
		labelText.text = initParams.text;
		
		if(!string.IsNullOrEmpty(initParams.okText))
		{
			okText.text = initParams.okText;
		}
		else
		{
			okText.text = Language.Get("OK", "Message_Box");
		}
		

		if(!string.IsNullOrEmpty(initParams.cancelText))
		{
			// The localizer component is removed so it doesn't replace the custom caption.
			Destroy(cancelText.gameObject.GetComponent<UILocalize>());
			cancelText.text = initParams.cancelText;
		}
		else
		{
			if(cancelButton != null)
			{
				cancelButton.gameObject.SetActiveRecursively(false);
			}
			var position = okButton.transform.localPosition;
			position.x = 0;
			okButton.transform.localPosition = position;
		}
	}
	
	void OkButtonPressed(UIEvent e)
	{
		EndModal(0);
	}
	
	void CancelButtonPressed(UIEvent e)
	{
		// Cancel returns 1 only when the cancel label has text; otherwise it ends with 0, the same
		// as OK.
		if(cancelText == null || string.IsNullOrEmpty(cancelText.text))
		{
			EndModal(0);
		}
		else
		{
			EndModal(1);		
		}
	}
}

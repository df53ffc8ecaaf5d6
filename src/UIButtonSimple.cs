using UnityEngine;


/// <summary>
/// Helper button class that works in conjunction with UICamera.
/// 
/// This script makes it easy to forward button click messages. Once the UICamera detects a valid
/// mouse click event, it forwards it to even receiver (most likely your sprite),
/// which then sees that it has a UIButton script attached to it, and forwards
/// the messages to the script instead. This can be a more efficient workflow (less work) for
/// many user interface elements: you can either have great mouse interaction
/// customization via the UICamera, or ease-of-use via the UIButtonMessage.
/// </summary>

[RequireComponent(typeof(BoxCollider))]
public class UIButtonSimple : MonoBehaviour
{
	[HideInInspector]
	public object payload;
	public int ID = -1;
	
/// <summary>
/// Gameobject that will be receiving the message.
/// </summary>
	[HideInInspector]
	public GameObject receiver;

    /// <summary>
    /// Function that will be called on the receiving game object.
    /// </summary>
    
    [HideInInspector]
    public string methodName;

    public bool shouldPressOnEscape;
    public bool shouldPressOnControllerA;
    public bool shouldPressOnControllerX;
    public bool hideIfController;

	public enum ClickType {Click, Press};
	public ClickType clickType;

	void OnClick()
	{
		if (clickType == ClickType.Click) 
		{
			UIGlobalEvents.InvokeButtonClick(this.gameObject);
			FireEvent();
		}
    }

    void OnPress(object value)
	{
        bool pressed = (bool)value;
		if (clickType == ClickType.Press && pressed) 
		{
			UIGlobalEvents.InvokeButtonPress(this.gameObject);
			FireEvent();
		}
    }

    void Start()
    {
    }

    private void Update()
    {
        if (!shouldPressOnEscape)
        {
            return;
        }

        // check to see if this multi layered activity is top most so we will only respond to it.
        UICamera camera = UICamera.FindCameraForLayer(gameObject.layer);
        if(camera != UICamera.TopMainViewCamera) {
            return;
        }

        if(camera == null || !camera.enabled) {
            return;
        }

        if(shouldPressOnEscape) {
            bool buttonPress = Input.GetKeyDown(KeyCode.Escape);
            if(buttonPress) {
                if (clickType == ClickType.Click)
                    this.OnClick();
                else
                    this.OnPress(true);
            }
            if (clickType == ClickType.Press)
            {
                bool buttonUnpress = (Input.GetKeyUp(KeyCode.Escape));
                if (buttonUnpress)
                {
                    this.OnPress(false);
                }
            }
        }
    }

	void FireEvent()
	{
        if(receiver != null && !string.IsNullOrEmpty(methodName)) {
			if (ID >= 0)
				payload = ID;
			UIEvent evt = new UIEvent();
            evt.sender = this.gameObject;
			evt.payload = payload;
            receiver.SendMessage(methodName, evt, SendMessageOptions.RequireReceiver);
        }
    }
}

/*
 * Shows the message box as a modal overlay on a bare ViewManager and checks what each button hands
 * back through the callback: 1 for cancel and 0 for OK. Open shows the box, checks its title and
 * text, taps one button, and returns what the callback got once the box has closed.
 */
using UnityEngine;
using StandIn;
using Xunit;

public class MessageBoxTests
{
	static object Open(ViewManager views, MessageBoxParams p, string tap)
	{
		object result = null;
		// The callback stores the result so it can be read after the box has closed.
		FiberCtrl.Pool.Run(views.ShowModalOverlayCr("UI/MessageBoxView", p, delegate(object r) { result = r; }));
		TestWorld.Frames(20);
		MessageBox box = (MessageBox)views.TopView;
		Assert.Equal(p.title, box.labelTitle.text);
		Assert.Equal(p.text, box.labelText.text);
		Assert.True(UITap.TapNamed(tap));
		TestWorld.Frames(20);
		Assert.Null(views.TopView);
		return result;
	}

	[Fact]
	public void ButtonsHandTheirResultToTheCaller()
	{
		TestWorld.Fresh();
		ViewManager views = new GameObject("ViewManager").AddComponent<ViewManager>();
		Assert.Equal(1, Open(views, new MessageBoxParams("Quit?", "Really quit?", "Quit", "Stay"), "CancelButton"));
		Assert.Equal(0, Open(views, new MessageBoxParams("Quit?", "Really quit?", "Quit", "Stay"), "OkButton"));
	}

	[Fact]
	public void WithoutCancelTextOnlyTheLocalizedOkShows()
	{
		TestWorld.Fresh();
		ViewManager views = new GameObject("ViewManager").AddComponent<ViewManager>();
		object result = null;
		FiberCtrl.Pool.Run(views.ShowModalOverlayCr("UI/MessageBoxView", new MessageBoxParams("Note", "Saved"), delegate(object r) { result = r; }));
		TestWorld.Frames(20);
		MessageBox box = (MessageBox)views.TopView;
		Assert.Equal("OK", box.okText.text);
		Assert.False(box.cancelButton.activeSelf);
		// With a single button, OK is centred at x 0.
		Assert.Equal(0f, box.okButton.transform.localPosition.x);
		// TapNamed returns false because the hidden cancel button can't be tapped.
		Assert.False(UITap.TapNamed("CancelButton"));
		UITap.TapNamed("OkButton");
		TestWorld.Frames(20);
		Assert.Equal(0, result);
	}
}

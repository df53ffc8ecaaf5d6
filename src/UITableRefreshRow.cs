/*
 * Displays a pull-to-refresh row: setting State shows or hides the arrow and indicator sprites and
 * sets the label text. Update eases the arrow's rotation toward 180 degrees in DragReady and
 * toward 0 otherwise.
 */
using UnityEngine;

public class UITableRefreshRow : UITableRow 
{
	public enum VisualState 
	{
		None = 0,
		DragDown = 1,
		DragReady = 2,
		Refreshing = 3
	}

	public UISprite arrow;
	public UISprite indicator;
	public UILabel label;

	private VisualState state;
	private float zrotate;

	void Start()
	{
		if( !Application.isPlaying )
			return;

		State = VisualState.None;
	}

	void Update()
	{
		if( !Application.isPlaying )
			return;

		float wantZ = state == VisualState.DragReady ? 180 : 0;
		// Each frame covers deltaTime*20 of the remaining gap. For example, at 0.01 s per frame
		// the arrow moves 20% of the way from 0 to 180, which is 36 degrees.
		zrotate += (wantZ - zrotate) * Time.deltaTime * 20.0f;
		arrow.transform.localRotation = Quaternion.Euler( 0, 0, zrotate );
	}

	public VisualState State 
	{
		get { return state; }
		set 
		{
			state = value;

			indicator.gameObject.active = value == VisualState.Refreshing;
			arrow.gameObject.active = value == VisualState.DragDown || value == VisualState.DragReady;
			
			switch( state )
			{
				case VisualState.DragDown: label.text = "Pull down to refresh..."; break;
				case VisualState.DragReady: label.text = "Release to refresh..."; break;
				case VisualState.Refreshing: label.text = "Refreshing..."; break;
				default: label.text = string.Empty; break;
			}
		}	
	}
}

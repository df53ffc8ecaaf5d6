/*
 * Lays out a scrolling list of rows, grouped into optional titled sections, inside a panel. It
 * pulls every row and section from an ITableData component found on dataProvider. Reload clears an
 * inner panel and rebuilds it top to bottom, with AddRows stacking rows along a running Y cursor,
 * and then records the total content height. OnPress, OnDrag and OnReleaseAtPos keep the drag
 * state, a target offset and a speed. Update turns these into the inner panel's vertical position
 * each frame, adding inertia, rubber-band limits and an optional pull-to-refresh row. Awake must
 * run before Reload because it creates the inner panel and finds the data source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITablePanel : UIContainer
{
	/* GameObject to serve as table data provider by implementing ITableData */
	public GameObject dataProvider;

	public class TableInfo
	{
		public List<int> sectionRows;
		public List<string> sectionNames;
	}

	/// <summary>
	/// Per-section data: UITablePanel reads title and buttonActive from the provider, while
	/// UITablePanelVirtual fills the offset, padding, height and row-count fields during its own
	/// layout.
	/// </summary>
	public class SectionInfo
	{
		public string title;
		public bool buttonActive;

		public float startOffset;
		public float topPadding;
		public float height;
		public int numRows;
	}
	
	/// <summary>
	/// Awake uses the first MonoBehaviour on dataProvider that implements this interface.
	/// </summary>
	public interface ITableData
	{
		UITableRow CreateRowForSectionHeader( int section );
		UITableRow CreateRowForIndexPath( IndexPath path );
		SectionInfo GetSectionInfo( int section );	/* Can return null for headerless table */
		int GetNumberOfSections();
		int GetNumberOfRows( int section );
	}

	public delegate void TableEvent();
	public delegate void TableRowEvent( IndexPath path );
	/// <summary>
	/// Raised with a row's path through RowClicked, and with (-1,-1) when a press is released
	/// without becoming a drag.
	/// </summary>
	public TableRowEvent Clicked;
	/// <summary>
	/// Receives (section,-1), since a section button has no row.
	/// </summary>
	public TableRowEvent ClickedSectionButton;
	public TableEvent DragRefresh;

	/// <summary>
	/// In AddRows, x and z narrow each row, while y and w add space above and below it.
	/// </summary>
	public Vector4 rowMargin = new Vector4( 0, 0, 0, 0 ); /* Left, Top, Right, Bottom */ 
	/// <summary>
	/// Used for any row whose customHeight is zero or negative.
	/// </summary>
	public float rowHeight = 10.0f;

	/* The prefab to use when table sections have a header. Can be left null */
	public UITableSection	sectionBackground;	
	/// <summary>
	/// Top and bottom padding wrap the rows of a headed section; side padding narrows the section,
	/// and inner side padding narrows its rows further.
	/// </summary>
	public float sectionTopPadding;
	public float sectionSidePadding;
	public float sectionBottomPadding;
	public float sectionInnerSidePadding;

	public bool enableScrolling = true;
	
	/* Set to true to rebuild table next Update() */
	public bool rebuild;

	/* Cell to use for adding new data */
	public UITableRefreshRow refreshRow;

	/* For "see-through mask" fade/clipping. Normally set to PanelClipRow */
	public Material	depthMaskMaterial;

	/* Bottom margin from 0 scroll offset */
	public float bottomMargin;

	/* This causes table rows and sections to be clipped to the panel size - this uses shaders so makes for some overhead */
	public bool clipContent;

	/// <summary>
	/// Section/row pair in which -1 means "none", as in a whole-table click (-1,-1) or a section
	/// button (section,-1).
	/// </summary>
	public struct IndexPath
	{
		public readonly int section;
		public readonly int row;
		
		public IndexPath( int s, int r )
		{
			section = s;
			row = r;
		}
		
		public override bool Equals( object obj )
		{
			return base.Equals( obj );
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		public override string ToString ()
		{
			// For example, section 2, row 5 gives "[2,5]".
			return "[" + section + "," + row + "]";
		}
		
		public static bool operator ==( IndexPath a, IndexPath b )
		{
			return a.row == b.row && a.section == b.section;
		}

		public static bool operator !=( IndexPath a, IndexPath b )
		{
			return !(a == b );
		}
	}


	// ----------------------------------------------------------------------------------------------

	protected ITableData	Data;
	
	/// <summary>
	/// Created in Awake; holds every row, section and the refresh row, and scrolling changes only
	/// its local Y.
	/// </summary>
	protected Transform		innerPanel;
	
	/// <summary>
	/// Set when a press halts a moving list, so the matching release is not reported as a click.
	/// </summary>
	protected bool			ignoreNextClick;
	protected bool			animateToOffset;
	/// <summary>
	/// Scroll target; Update moves the displayed offset toward it, either at once or animated.
	/// </summary>
	protected float			wantedOffset;
	
	protected bool			dragging;
	/// <summary>
	/// Per-frame scroll velocity, smoothed while dragging and decayed in Update.
	/// </summary>
	protected float			speed;
	
	/// <summary>
	/// Drag movement summed since the press, checked against the 40-unit drag threshold.
	/// </summary>
	protected Vector2		totalDelta;
	
	/// <summary>
	/// Last world position seen by Update; a change triggers a clip-area refresh.
	/// </summary>
	private	 Vector3		mLastPosition;

	/// <summary>
	/// Height of all laid-out content, used to bound scrolling at the bottom.
	/// </summary>
	protected float			totalContentHeight;

	private TextureQuad maskTop;
	private TextureQuad maskBottom;
	
	protected float actualScrollOffset
	{
		get{ return innerPanel.localPosition.y; }
		// Writes are skipped without an inner panel, which Awake does not create in edit mode.
		set{ 
			if( !innerPanel )
				return;
			Vector3 p = innerPanel.localPosition;
			p.y = value; 
			innerPanel.localPosition = p;
		}
	}

	public UIButtonColor ButtonLastPressed { get; set; }

	public bool DisableRowClick { get; set; }

	protected override void Awake() 
	{
		// Outside play mode nothing is created, so the editor scene gains no inner panel or masks.
		if( !Application.isPlaying )
			return;
		
		GameObject g = new GameObject();
		
		innerPanel = g.transform;
		innerPanel.parent = transform;
		innerPanel.localPosition = Vector3.zero;
		g.name = "InnerPanel";

		// Two quads of height 10 sit just above and below the panel edges at z -1, in front of the
		// rows. For example, with size.y 200 the top mask is centred at 5 + 100 = 105.
		if( depthMaskMaterial != null )
		{
			maskTop = new GameObject( "MaskTop", typeof( TextureQuad ) ).GetComponent< TextureQuad >();
			maskTop.renderer.material = depthMaskMaterial;
			maskTop.transform.parent = transform;
			maskTop.transform.localScale = new Vector3( size.x, 10, 1 );
			maskTop.transform.localPosition = new Vector3( 0, maskTop.transform.localScale.y * 0.5f + size.y * 0.5f, -1.0f );
			maskTop.gameObject.layer = gameObject.layer;

			
			maskBottom = new GameObject( "MaskBottom", typeof( TextureQuad ) ).GetComponent< TextureQuad >();
			maskBottom.renderer.material = depthMaskMaterial;
			maskBottom.transform.parent = transform;
			maskBottom.transform.localScale = new Vector3( size.x, 10, 1 );
			maskBottom.transform.localPosition = new Vector3( 0, -(maskBottom.transform.localScale.y * 0.5f + size.y * 0.5f), -1.0f );
			maskBottom.gameObject.layer = gameObject.layer;
		}

		/* Find table data provider script if one exists */
		if( dataProvider != null )
		{
			// If no component implements ITableData, Data stays null and Reload only clears the
			// rows.
			foreach( MonoBehaviour b in dataProvider.GetComponents< MonoBehaviour >() )
			{
				Data = b as ITableData;
				if( Data != null )
					break;
			}
		}
	}

	protected virtual void Start() 
	{
		if( !Application.isPlaying )
			return;

		/* Hide the template at this point */
		if( sectionBackground != null )
		{
			// The template stays inactive; Reload clones it for each headed section and activates
			// each clone.
			sectionBackground.gameObject.SetActiveRecursively( false );
		}
	}
	
	public virtual void OnDrag( Vector2 delta )
	{
		delta = ToLogicalScreen( delta );
		totalDelta += delta;
		
		// ToLogicalScreen returns its input unchanged, so the threshold is 40 units.
		Vector2 threshold = ToLogicalScreen( new Vector2( 0.0f, 40 ) );
		// Until the summed movement exceeds the threshold, the gesture still counts as a click and
		// nothing scrolls.
		if( !dragging && totalDelta.magnitude > threshold.y )
			dragging = true;
		
		if( dragging && enableScrolling )
		{
			wantedOffset += delta.y;
			// The new speed is the average of the old speed and this delta: a speed of 10 with a
			// delta of 20 gives 15.
			speed = (speed + delta.y) * 0.5f;
		}
	}

	private Vector2 ToLogicalScreen( Vector2 p ) 
	{
		return p;
	}


	public virtual void OnReleaseAtPos( Vector2 pos )
	{
		/* If we essentially only have a click then trigger row clicked. The IGNORE MIGHT BE UNNECESSARY */
		if( !dragging  )
		{
			if( !ignoreNextClick && Clicked != null ) 
				Clicked( new IndexPath( -1, -1 ) );
		}
		else /* If we have some scrolling then calculate velocity when released */
		{
			// Resyncs the target with the displayed position, which may have been held halfway
			// during an overscroll, so only speed carries the inertia.
			wantedOffset = actualScrollOffset;

			/* Test for refresh row trigger */
			if( refreshRow != null && refreshRow.State == UITableRefreshRow.VisualState.DragReady && DragRefresh != null )
			{
				refreshRow.State = UITableRefreshRow.VisualState.Refreshing;
				DragRefresh();
			}
		}
		
		ignoreNextClick = false;

		ButtonLastPressed = null;
		totalDelta = Vector2.zero;
		dragging = false;
	}
	
	public virtual void OnPress( bool pressed )
	{
		if( pressed )
		{
			// A press on a still-moving list only stops it; the following release is ignored as a
			// click.
			if( speed != 0 )
			{
				speed = 0;
				totalDelta = Vector2.zero;
				ignoreNextClick = true;
			}
			
			dragging = false;
		}
	}
	
	public void RowClicked( IndexPath path )
	{
		if( Clicked != null )
			Clicked( path );
	}

	public virtual void SectionButtonClicked( int section )
	{
		if( ClickedSectionButton != null )
			ClickedSectionButton( new IndexPath( section, -1 ) );
	}

	/// <summary>
	/// Sets clippingArea on the root and on every UIWidget below it, depth first.
	/// </summary>
	public void ApplyClipAreaRecursively( Transform root, Vector4 area )
	{
		UIWidget w = root.GetComponent< UIWidget >();
		if( w != null )
			w.clippingArea = area;

		foreach( Transform t in root.transform )
			ApplyClipAreaRecursively( t, area );
	}

	public virtual void Reload()
	{
		// Removes all content except the refresh row, which is kept and repositioned.
		foreach( Transform t in innerPanel.transform )
		{
			if( refreshRow == null || t != refreshRow.transform )
				DestroyObject( t.gameObject );
		}
		
		if( Data == null )
			return;

		// Layout starts at the panel's top edge in inner-panel space, and startY decreases as
		// content is added.
		float startY = size.y * 0.5f;

		// Holds the start Y until the loop ends. For example, starting at 100 and ending at -300
		// gives -(-300 - 100) = 400.
		totalContentHeight = startY;

		/* Only "create" the refresh row if we have one */
		if( refreshRow != null )
		{
			refreshRow.transform.parent = innerPanel.transform;
			refreshRow.size = new Vector2( size.x, refreshRow.size.y );
			// Places the refresh row just above the top edge, out of view until the list is pulled
			// down.
			refreshRow.transform.localPosition = new Vector3( 0, startY + refreshRow.size.y * 0.5f, 0 );
		}
		
		int numSections = Data.GetNumberOfSections();
		for( int s = 0; s < numSections; s++ )
		{
			int numRows = Data.GetNumberOfRows( s );
			// Empty sections get no header and take no space.
			if( numRows == 0 )
				continue;

			/* Create headers */
			SectionInfo sec = Data.GetSectionInfo( s );
			if( sec != null )
			{
				/* Create the section background and title, do the rows in one call later */
				UITableSection backg = (UITableSection) Instantiate( sectionBackground );
				backg.gameObject.SetActiveRecursively( true );
				if( backg.rightButton != null )
				{
					backg.rightButton.gameObject.SetActiveRecursively( sec.buttonActive );
				}

				backg.SectionIndex = s;
				backg.Table = this;
				backg.transform.parent = innerPanel.transform;
				backg.depth = depth;

				float start = startY;

				startY -= sectionTopPadding;

				float sectionWidth = size.x - sectionSidePadding;
				AddRows( s, numRows, sectionWidth - sectionInnerSidePadding, ref startY );

				startY -= sectionBottomPadding;

				// Height is negative because startY moved down. For example, start 100, top
				// padding 10, rows 60 and bottom padding 10 leave startY at 20 and height at -80,
				// giving a size of 80 centred at 20 + 40 = 60.
				float height = startY - start;
				backg.transform.localScale = Vector3.one;
				backg.size = new Vector2( sectionWidth, -height );
				backg.transform.localPosition = new Vector3( 0, startY - height * 0.5f, backg.transform.localPosition.z );
				backg.gameObject.name = "Section" + s;
				backg.titleLabel.text = sec.title;

				if( clipContent ) 
					ApplyClipAreaRecursively( backg.transform, GetClipArea() );
			}
			else
			{
				// Headerless sections use the full panel width and add no padding.
				AddRows( s, numRows, size.x, ref startY );
			}
		}

		totalContentHeight = -(startY - totalContentHeight );

		/* Reset the refresh row to the default state, to handle reloads after "Refreshing...' */
		if( refreshRow != null )
			refreshRow.State = UITableRefreshRow.VisualState.None;
	}
	
	/// <summary>
	/// Centre from the panel's world position and half extents from its size.
	/// </summary>
	Vector4 GetClipArea()
	{
		return new Vector4( transform.position.x,
		                    transform.position.y,
		                    size.x * 0.5f,
		                    size.y * 0.5f );
	}

	/// <summary>
	/// Stacks rows downward from startY and returns the moved cursor through ref so the caller can
	/// continue. Null rows are skipped and take no space. For example, with margins y 2 and w 3, a
	/// height of 10 and startY 100, the row is centred at 93 and startY ends at 85.
	/// </summary>
	public void AddRows( int sectionIndex, int numRows, float sectionWidth, ref float startY )
	{
		float start = 0;

		for( int n = 0; n < numRows; n++ )
		{
			IndexPath path = new IndexPath( sectionIndex, n );
			UITableRow item = Data.CreateRowForIndexPath( path );
			if( item == null )
				continue;

			item.indexPath = new IndexPath( sectionIndex, n );
			item.Table = this;
			// One above the section background, which receives plain depth.
			item.depth = depth + 1;
			
			// Read before reparenting, so the row keeps its own local z.
			Vector3 pos = item.transform.localPosition;
			item.transform.parent = innerPanel.transform;
			item.transform.localScale = Vector3.one;
			
			float border =  rowMargin.x + rowMargin.z;
			
			float cellHeight = item.customHeight;
			if( cellHeight <= 0 ) 
			{
				cellHeight = rowHeight;
			}
			
			item.size = new Vector3( sectionWidth - border, cellHeight, item.transform.localScale.z );
			
			startY -= rowMargin.y;
			item.transform.localPosition = new Vector3( start, startY - item.size.y * 0.5f, pos.z );
			startY -= item.size.y;
			startY -= rowMargin.w;
			
			if( clipContent ) 
				ApplyClipAreaRecursively( item.transform, GetClipArea() );
		}		
	}

	public virtual void ScrollToTop( bool animate )
	{
		wantedOffset = 0;
		animateToOffset = animate;
	}

	public virtual void ScrollToEnd( bool animate )
	{
		// Content height minus the visible height, net of bottomMargin, and never below zero. For
		// example, 400 - (200 - 20) = 220.
		wantedOffset = Mathf.Max( totalContentHeight - (size.y - bottomMargin), 0 );

		animateToOffset = animate;
	}
	
	public virtual void ScrollToPoint( float y, bool animate )
	{
		animateToOffset = animate;
		wantedOffset = Mathf.Clamp( y, 0, totalContentHeight - (size.y - bottomMargin) );
	}

	/// <summary>
	/// Centres row index, assuming every row has the given height. For example, with top padding
	/// 10, index 3, height 20 and margins 2+3: 10 + 75 + 10 = 95, and 95 - 100 = -5, which clamps
	/// to 0.
	/// </summary>
	public virtual void EnsureVisibleFixedHeightRow( int index, float rowHeight, bool animate )
	{
		/* Scroll so that the selected sector is the middle of the panel */
		float offset = sectionTopPadding + index * (rowHeight + rowMargin.y + rowMargin.w) + rowHeight * 0.5f;
		offset -= size.y * 0.5f;
		
		animateToOffset = animate;
		wantedOffset = Mathf.Clamp( offset, 0, totalContentHeight - (size.y - bottomMargin) );
	}

	protected void OnPositionChanged()
	{
		if( clipContent )
			ApplyClipAreaRecursively( innerPanel.transform, GetClipArea() );
	}

	public virtual void Update() 
	{
		if( !Application.isPlaying )
			return;

		/* On position changed, refresh the clip area to propergate to child components */
		if( Vector3.SqrMagnitude( transform.position - mLastPosition ) > 0.00001f )
		{
			mLastPosition = transform.position;
			OnPositionChanged();
		}
		
		bool update = true;
		if( !dragging )
		{	
			// Inertia decays per frame, not per second: a speed of 10 becomes 9.8.
			speed *= 0.98f;
			wantedOffset += speed;
		}
		
		float minOffset = 0;
		// While refreshing, the list may rest with the refresh row showing.
		if( refreshRow != null && refreshRow.State == UITableRefreshRow.VisualState.Refreshing )
			minOffset = -refreshRow.size.y;

		if( wantedOffset < minOffset )
		{
			if( !dragging )
			{
				// Released past the limit, the target eases back by 5 × deltaTime of the gap each
				// frame. While dragging, the view instead sits halfway between finger and limit: a
				// target of -40 against a limit of 0 shows -20.
				wantedOffset += (minOffset - wantedOffset) * Time.deltaTime * 5.0f;
				speed *= 0.85f;
			}
			else
			{
				update = false;
				actualScrollOffset = (wantedOffset + minOffset) * 0.5f;
				speed = 0;
			}
		}

		if( refreshRow != null && refreshRow.State != UITableRefreshRow.VisualState.Refreshing )
		{
			/* Update the refresh state so we see the correct labels/images */
			if( dragging )
			{
				// The refresh row becomes DragReady past 75% of its height; a 60-unit row needs an
				// offset below -45.
				if( wantedOffset < -refreshRow.size.y * 0.75f )
					refreshRow.State = UITableRefreshRow.VisualState.DragReady;
				else
					refreshRow.State = UITableRefreshRow.VisualState.DragDown;
			}
			else
			{
				refreshRow.State = UITableRefreshRow.VisualState.None;
			}
		}

		// Zero when the content fits in the panel.
		float maxOffset = Mathf.Max( totalContentHeight - (size.y - bottomMargin), 0 );
		if( wantedOffset > maxOffset )
		{
			if( !dragging )
			{
				wantedOffset += (maxOffset - wantedOffset) * Time.deltaTime * 5.0f;
				speed *= 0.85f;
			}
			else
			{
				update = false;
				actualScrollOffset = (wantedOffset + maxOffset) * 0.5f;
				speed = 0;
			}
		}

		if( update )
		{
			if( animateToOffset )
			{
				// Each frame covers 10 × deltaTime of the remaining gap, then snaps and stops
				// animating once within 1 unit.
				float delta = wantedOffset - actualScrollOffset;
				if( Mathf.Abs( delta ) < 1.0f ) 
				{
					actualScrollOffset = wantedOffset;
					animateToOffset = false;
				}
				else
				{
					actualScrollOffset += delta * 10.0f * Time.deltaTime;
				}
			}
			else
			{
				actualScrollOffset = wantedOffset;
			}
		}
		
		// Runs after the scroll update, so a rebuild sees this frame's offset.
		if( rebuild )
		{
			rebuild = false;
			Reload();
		}
	}
}

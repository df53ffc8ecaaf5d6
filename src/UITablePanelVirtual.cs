/*
 * Virtualised form of the section table: Reload only records each non-empty section's start
 * offset, header height and row count, places section headers and reserves space. As scrolling
 * moves, FindVisibleRows asks the ITableData provider for just the rows near the visible window.
 * CreateOrGetCachedRow lets the provider reuse pooled row instances per cacheId, cloning a
 * matching prefab when none is free. A pooled row is marked free by moving it to x = 99999 and
 * marked in use at x = 0, so pooled rows persist between scrolls and are destroyed only by Reload.
 * Every row gets the single rowHeight.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITablePanelVirtual : UIScrollablePanelBase
{
	/* GameObject to serve as table data provider by implementing ITableData */
	public GameObject dataProvider;
	/// <summary>
	/// Templates matched by cacheId; Reload hides them, and the first one supplies rowHeight when
	/// it is zero or less.
	/// </summary>
	public List< UITableRow > rowPrefabs;
	public UITableRefreshRow refreshRow;

	/* Section rows take up the full width */
	public float sectionSidePadding;
	public float sectionBottomPadding;
	public float sectionInnerSidePadding;
	
	protected UITablePanel.ITableData	Data;

	public float rowHeight = 10.0f;

	private float lastActualOffset;
	/// <summary>
	/// First section/row found by the previous FindVisibleRows; an unchanged result skips the work,
	/// and (-1,-1) forces a refill.
	/// </summary>
	private UITablePanel.IndexPath lastVisiblePath = new UITablePanel.IndexPath( -1, -1 );
	private List< UITablePanel.SectionInfo > sections = new List< UITablePanel.SectionInfo >();
	/// <summary>
	/// Every instance made by CreateOrGetCachedRow, keyed by cacheId; cleared by Reload after its
	/// children are destroyed.
	/// </summary>
	private Dictionary< string, List< UITableRow > > rowPoolPerId = new Dictionary< string, List< UITableRow > >();

	protected override void Awake()
	{
		base.Awake();

		/* Find table data provider script if one exists */
		if( dataProvider != null )
		{
			foreach( MonoBehaviour b in dataProvider.GetComponents< MonoBehaviour >() )
			{
				Data = b as UITablePanel.ITableData;
				if( Data != null )
					break;
			}
		}
	}

	public void Reload()
	{
		if( rowHeight <= 0 && rowPrefabs.Count > 0 )
			rowHeight = rowPrefabs[ 0 ].size.y;

		/* Hide prefabs */
		foreach( UITableRow row in rowPrefabs )
		{
			if( row.gameObject.active )
				row.gameObject.SetActiveRecursively( false );
		}

		sections.Clear();

		/* Remove existing data */
		foreach( Transform t in ScrollRoot.transform )
		{
			if( refreshRow == null || t != refreshRow.transform )
				DestroyObject( t.gameObject );
		}

		rowPoolPerId.Clear();

		lastVisiblePath = new UITablePanel.IndexPath( -1, -1 );

		if( Data == null )
			return;
		
		float startY = 0;
		
		SetTotalContentHeight( 0 );
		
		/* Only "create" the refresh row if we have one */
		if( refreshRow != null )
		{
			refreshRow.transform.parent = ScrollRoot.transform;
			refreshRow.size = new Vector2( size.x, refreshRow.size.y );
			refreshRow.transform.localPosition = new Vector3( 0, startY + refreshRow.size.y * 0.5f, 0 );
		}

		int numSections = Data.GetNumberOfSections();
		for( int s = 0; s < numSections; s++ )
		{
			int numRows = Data.GetNumberOfRows( s );
			if( numRows == 0 )
				continue;
			
			// Built here instead of taken from GetSectionInfo; there is one entry per non-empty
			// section.
			UITablePanel.SectionInfo sec = new UITablePanel.SectionInfo();
			sections.Add( sec );

			/* Create headers */
			if( sec != null )
			{
				sec.startOffset = startY;
				sec.numRows = numRows;
				
				UITableRow headerRow = Data.CreateRowForSectionHeader( s );
				if( headerRow != null )
				{
					headerRow.transform.parent = ScrollRoot;
					headerRow.size = new Vector2( size.x, headerRow.size.y );
					headerRow.transform.localPosition = new Vector3( 0, startY - headerRow.size.y * 0.5f, -0.001f );
					startY -= headerRow.size.y;
					sec.topPadding = headerRow.size.y;
				}

				// Rows are not created here, only spaced. For example, a 20-unit header, 5 rows of
				// 10 and bottom padding 4 starting at 0 leave startY at -74.
				startY -= numRows * rowHeight;
				startY -= sectionBottomPadding;
				sec.height = startY - sec.startOffset;
			}
		}
		
		// Content is never treated as shorter than the panel.
		SetTotalContentHeight( Mathf.Max( -startY, size.y ) );
		
		/* Reset the refresh row to the default state, to handle reloads after "Refreshing...' */
		if( refreshRow != null )
			refreshRow.State = UITableRefreshRow.VisualState.None;

		FindVisibleRows();
		SetScroll( 0 );
	}

	protected override void Scrolling()
	{
		base.Scrolling();
		FindVisibleRows();
	}

	private void FindVisibleRows()
	{
		if( sections.Count == 0 )
			return;

		/* Find visible section */
		int sectionIndex = 0;
		float offset = 0;
		float vis = size.y * 0.5f;
		// Walks from the last section upward and takes the first whose row area, shifted by the
		// scroll, is at or above the top edge; otherwise section 0.
		for( int n = sections.Count - 1; n >= 0; n-- ) /* top down */
		{
			offset = sections[ n ].startOffset - sections[ n ].topPadding + actualScrollOffset;
			if( offset >= vis )
			{	
				sectionIndex = n;
				break;
			}
		}

		/* Find starting row in section */
		float start = sections[ sectionIndex ].startOffset - sections[ sectionIndex ].topPadding;
		// Distance from the section's first row to the panel top. For example, scroll 150, start
		// -20, size.y 200: 150 - 20 - 100 = 30, which gives row 3 at height 10.
		float my = actualScrollOffset - -start - size.y * 0.5f;
		int start_row = Mathf.FloorToInt( my / (rowHeight + 0) );
		UITablePanel.IndexPath p = new UITablePanel.IndexPath( sectionIndex, start_row );
		if( p.row == lastVisiblePath.row && p.section == lastVisiblePath.section )
			return;

		lastVisiblePath = p;

		// Clamped after caching, so scrolling above the section still counts as a change.
		start_row = Mathf.Max( start_row, 0 );

		/* hack */
		foreach( var listpair in rowPoolPerId )
		{
			// Parks every pooled row before refilling; the provider can get them back through
			// CreateOrGetCachedRow.
			foreach( UITableRow rowx in listpair.Value  )
			{
				SetRowAsUsed( rowx, false );
			}
		}

		/* Add rows until we're at the bottom of the screen */
		float currentOffset = -(size.y * 0.5f);
		float rw = size.x - sectionSidePadding - sectionInnerSidePadding;

		// Centre of the first row placed; header height is subtracted per section below.
		float roffset = sections[ sectionIndex ].startOffset - (start_row + 0.5f ) * rowHeight;
		for( int s = sectionIndex; s < sections.Count; s++ )
		{
			bool stop = false;
			UITablePanel.SectionInfo sec = sections[ s ];
			roffset -= sec.topPadding;

			for( int r = start_row; r < sec.numRows; r++ )
			{
				UITablePanel.IndexPath ip = new UITablePanel.IndexPath( s, r );
				UITableRow row = Data.CreateRowForIndexPath( ip );
				row.transform.parent = ScrollRoot.transform;
				row.indexPath = ip;
				
				row.size = new Vector3( rw, rowHeight, row.transform.localScale.z );
				row.transform.localPosition = new Vector3( 0, roffset, -0.001f ); 
				row.transform.localScale = Vector3.one;
				SetRowAsUsed( row, true );

				roffset -= rowHeight;

				/* Stop looking ahead if we're not nearly visible anymore */
				float current = roffset + actualScrollOffset;
				// Stops once a row lies more than two row heights below the panel's bottom edge.
				if( current + rowHeight * 2 < currentOffset )
				{
					stop = true;
					break;
				}
			}
			
			if( stop )
				break;

			start_row = 0;
			roffset -= sectionBottomPadding;
		}
	}

	/// <summary>
	/// Returns the first pooled row still parked, or null for an unknown id or when all are in use.
	/// </summary>
	public UITableRow FindAvailableRow( string cacheId )
	{
		if( !rowPoolPerId.ContainsKey( cacheId ) )
			return null;

		List< UITableRow > rows = rowPoolPerId[ cacheId ];
		foreach( UITableRow  row in rows )
		{
			if( !IsRowUsed( row ) )
				return row;
		}

		return null;
	}

	public UITableRow CreateOrGetCachedRow( string cacheId )
	{
		UITableRow result = FindAvailableRow( cacheId );
		if( result != null )
		   return result;

		foreach( UITableRow row in rowPrefabs )
		{
			if( row.cacheId == cacheId )
			{
				// The clone is activated and pooled in the free state; FindVisibleRows marks it
				// used once positioned.
				result = (UITableRow) GameObject.Instantiate( row );
				result.gameObject.SetActiveRecursively( true );
				SetRowAsUsed( result, false );

				if( !rowPoolPerId.ContainsKey( cacheId ) )
					rowPoolPerId[ cacheId ] = new List< UITableRow >();

				rowPoolPerId[ cacheId ].Add( result );

				return result;
			}
		}

		return null;
	}
	
	private void SetRowAsUsed( UITableRow row, bool value )
	{
		Vector3 p = row.transform.localPosition;
		// Parking far off to the side hides the row, and IsRowUsed tests below 99998 to allow for
		// float rounding.
		p.x = value ? 0 : 99999;
		row.transform.localPosition = p;
	}

	private bool IsRowUsed( UITableRow row )
	{
		return row.transform.localPosition.x < 99998; 
	}

	/// <summary>
	/// Counts rows both in use and parked.
	/// </summary>
	public int GetTotalRowsInPool()
	{
		int r = 0;
		foreach( var pair in rowPoolPerId )
		{
			r += pair.Value.Count;
		}

		return r;
	}

	public List< UITableRow > ActiveRows
	{
		// Builds a new list on each call.
		get{
			List< UITableRow > r = new List< UITableRow >();

			foreach( var listpair in rowPoolPerId )
			{
				foreach( UITableRow rowx in listpair.Value  )
				{
					if( IsRowUsed( rowx ) )
						r.Add( rowx );
				}
			}

			return r;
		}
	}
}

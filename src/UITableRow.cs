/*
 * Table row that, when RowClicked runs, passes its own index path to its Table's RowClicked.
 */
using UnityEngine;

public class UITableRow : UIContainer
{
	public float customHeight;
	public string cacheId;


	public UILabel title, subtitle;
	public TextureQuad image;

	public UITablePanel.IndexPath indexPath { get; set; }
	public UITablePanel Table { get; set; }

	private void RowClicked()
	{
		Table.RowClicked( indexPath );
	}
}

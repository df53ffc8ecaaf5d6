/*
 * Section header that, when ButtonClicked runs, passes its SectionIndex to its Table.
 */
using UnityEngine;

public class UITableSection : UIContainer
{
	public UIButton rightButton;
	public UILabel	titleLabel;

	public UITablePanel Table { get; set; }
	public int SectionIndex { get; set; }

	private void ButtonClicked()
	{
		Table.SectionButtonClicked( SectionIndex );
	}
}

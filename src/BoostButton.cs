/*
 * One boost purchase button in a BoostButtonsRow. Initialize binds a BoostItem and clears the
 * selection. UpdateUI shows the price with a gem or coin icon, or a FREE label, plus the selected
 * or unselected pivot. Taps go to the row, which decides on purchase and selection. Once
 * SelectionLocked is set, the selection cannot be changed.
 */
using UnityEngine;

public class BoostButton : MonoBehaviour {
	public UILabel price;
	public UILabel freeLabel;
	public UILabel title;
	public TextureQuad icon;
	public UISprite currencyIcon;
	
    public GameObject unselectedPivot;
    public GameObject selectedPivot;
    public GameObject availablePivot;

    public BoostButtonsRow buttonRow;

    private bool selected;
    private bool selectionLocked;
	
    public BoostItem Item { get; private set; }

    public bool Selected
    {
        get { return selected; }
        // Writes are ignored while locked; this is how a boost granted by the free video stays
        // selected.
        set 
        {
            if (SelectionLocked)
                return;
            
            selected = value;
            UpdateUI();
        }
    }
    
    public bool SelectionLocked
    {
        get { return selectionLocked; }
        set
        {
            selectionLocked = value;
        }
    }

    public void Initialize(BoostItem boostItem)
    {
        // The lock is cleared first; otherwise the following Selected = false would be ignored for
        // a button locked in an earlier use.
        SelectionLocked = false;
        Selected = false;

        this.Item = boostItem;

        // Needed because the UpdateUI call inside the Selected setter ran before Item was
        // assigned.
        UpdateUI();
    }

    void UpdateUI()
    {
        if (Item == null)
            return;

        title.text = Language.Get(Item.Title);

        if (Item.Price > 0)
        {
            currencyIcon.gameObject.SetActive(true);
            freeLabel.gameObject.SetActive(false);
            price.gameObject.SetActive(true);
            price.text = Item.Price.ToString();
            currencyIcon.spriteName = Item.IsHardCurrency ? "ui_gem" : "coin_icon";
        }
        else
        {
            price.gameObject.SetActive(false);
            currencyIcon.gameObject.SetActive(false);
            freeLabel.gameObject.SetActive(true);
            freeLabel.text = Language.Get("FREE");
        }
            
        // The icon table is indexed by the boost enum's integer value.
        icon.SetTexture(Director.MapLevelDatabase.boostIcons[(int)Item.boost]);

        unselectedPivot.SetActive(!selected);
        selectedPivot.SetActive(selected);
    }

	/// <summary>
	/// Ignored when there is no item or the selection is locked; the row's coroutine does the
	/// purchase.
	/// </summary>
	void Buy(UIEvent e) {
		if (Item == null || SelectionLocked)
			return;

        buttonRow.ButtonTapped(this);
	}
}

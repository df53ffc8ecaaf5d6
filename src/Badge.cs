/*
 * Shows a count on a label and widens its background to fit the text. Setting Count to a new value
 * refreshes the UI, and a negative count shows "!".
 */
using UnityEngine;


public class Badge : MonoBehaviour {
	public UILabel countLabel;
	public GameObject bg;

	int mCount = 0;

    private Vector2 orgBgMeshScale;

	[Instantiator.SerializeProperty]
	public int Count {
		get { return mCount; }
		set {
			if(mCount != value) {
				mCount = value;
				UpdateUI();
			}
		}
	}

    public void Awake()
    {
        var sprite = bg.GetComponent<UISlicedSprite>();
        if (sprite != null)
        {
            // UpdateUI scales from this captured size, so it relies on Awake having run first.
            orgBgMeshScale = sprite.meshScale;
        }
    }

	public void UpdateUI() {
		countLabel.text = mCount >= 0 ? mCount.ToString() : "!";
		var v = bg.transform.localScale;

        var sprite = bg.GetComponent<UISlicedSprite>();
        if (sprite != null)
        {
            // Width grows with label width past 0.49 and never drops below the original; label
            // width 2.49 with original x 2 gives 4.
            sprite.meshScale = new Vector2(Mathf.Max((countLabel.CalculateSize().x - 0.49f) * orgBgMeshScale.x, orgBgMeshScale.x), orgBgMeshScale.y);
        }
        else
        {
            // With no sliced sprite, x scale is 1 plus the label overflow past 0.49; width 1.0
            // gives 1.51.
            bg.transform.localScale = new Vector3(1 + Mathf.Max((countLabel.CalculateSize().x - 0.49f) * 1f, 0f), v.y, v.z);
        }
		
	}

	public void ShowAsExclamation() {
		Count = -1;
		// Count's setter skips unchanged values, so this refresh still runs when Count was already
		// -1.
		UpdateUI();
	}
}

using UnityEngine;

/// <summary>
/// A grid container is a container that lays out its children in a horizontal line
/// based on its children's positions and sizes in the array.
/// </summary>
[ExecuteInEditMode]
public class UIGridContainer : UIContainer
{
    /// <summary>
    /// Places the child containers side by side and centers the row on this container.
    /// </summary>
    public override void DoLayout()
    {
        if(!layoutChildren || (size.x == 0 && size.y == 0)) {
            return;
        }
		if(lastSize.x == 0 && lastSize.y == 0) {
            lastSize = size;
        }

        Vector2 totalChildSize = new Vector2(0f, 0f);
        foreach(Transform tr in transform) {
            UIContainer container = tr.GetComponent<UIContainer>();
            if(container != null) {
				float mid = totalChildSize.x + container.size.x * 0.5f;
                Vector3 position = new Vector3(mid, 0f, 0f);
                container.transform.localPosition = position;
                totalChildSize.x += container.size.x;
            }
        }

        // Translate children by total size and relayout
        foreach(Transform tr in transform) {
            UIContainer container = tr.GetComponent<UIContainer>();
            if(container != null) {
				container.transform.localPosition 
                    -= new Vector3(totalChildSize.x, 0) * 0.5f;
                container.DoLayout();
            }
        }
    }
}

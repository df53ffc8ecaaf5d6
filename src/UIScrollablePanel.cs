/*
 * Stacks child containers downward under the scroll root, optionally stretched to the panel width,
 * and reports their summed height as the content height. Each addition reparents the child and
 * lays out every child again.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIScrollablePanel : UIScrollablePanelBase
{
    public bool AdjustItemWidthToPanelWidth = true;

    List<UIContainer> childs = new List<UIContainer>();

    public void ClearAndDestroyAddedChildren()
    {
        foreach (var child in childs)
        {
            GameObject.DestroyObject(child.gameObject);
        }

        childs.Clear();
    }

    public void AddChild(UIContainer child)
    {
        childs.Add(child);

        child.transform.parent = ScrollRoot;

        LayoutStuff();
    }

    public void LayoutStuff()
    {
        float offset = 0;
        foreach (var child in childs)
        {
            if (AdjustItemWidthToPanelWidth)
                child.size.x = size.x;

            // Children are placed by their centre: heights 20 then 30 give centres at -10 and -35,
            // and content height 50.
            child.transform.localPosition = new Vector3(0f, offset - child.size.y * 0.5f, 0f);
            offset -= child.size.y;
        }

        SetTotalContentHeight(-offset);
    }

    public List<UIContainer> Childs
    {
        get { return childs; }
    }
}

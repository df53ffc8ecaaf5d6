/*
 * Base cell that deactivates itself on Awake and offers an id and overridable appear and disappear
 * hooks.
 */
using UnityEngine;

public class UIScrollablePanelCell : UIContainer
{
    public object id = null;

    public bool excludeInAutoBounds = false;

    protected override void Awake()
    {
        gameObject.active = false;
    }

    public virtual void AppearInPanel()
    {
    }

    public virtual void DisappearFromPanel()
    {
    }
}

using UnityEngine;

// Attach this script to your content object, which has an associated camera and a UIContainer object
// Manages the screen size changes. eg. for IPHone it will disable the ad view portion of the screen, and SendMessages for all of
// the screen change events. eg. Screen has been made wider - used for background art class so that the background art should update when then
// screen changes

[RequireComponent(typeof(Camera))]
public class UIContainerScreenAdjust : MonoBehaviour
{
    /// <summary>
    /// FixedWidth keeps the reference width, FixedHeight keeps the reference height, and Scale
    /// follows the pixel size.
    /// </summary>
    public enum AdjustMode
    {
        FixedWidth,
        Scale,
        FixedHeight
    }

    public AdjustMode adjustMode;

    public Vector2 LogicalSize { get; private set; }
    public Vector2 ReferenceSize { get; private set; }
    public int ViewHeightAdjust { get; set; }
    public bool ViewAlignTopWhenAdjusted { get; set; }
    private int lastScreenWidth;
    private int lastScreenHeight;
    private bool lastAlignTopWhenAdjusted;

    void Awake()
    {
        UIContainer container = GetComponent<UIContainer>();
        if (container != null)
        {
            ReferenceSize = container.size;
            LogicalSize   = container.size;
        }
        else
        {
            // Fallback size used when there is no UIContainer.
            ReferenceSize = new Vector2(3.2f, 4.8f);
            LogicalSize = new Vector2(3.2f, 4.8f);
        }

        lastScreenWidth  = Screen.width;
        lastScreenHeight = Screen.height;

        // A zero old size sends Scale mode to the aspect-fit branch.
        OnScreenSizeChanged(new Vector2(0, 0));
    }

    void Update()
    {
        CheckForScreenChange();
    }

    public void ForceScreenChange(Vector2 setLogicalSize)
    {
        ReferenceSize = setLogicalSize;
        // Passes the current screen as the old size, so Scale mode keeps the new reference units
        // per pixel.
        OnScreenSizeChanged(new Vector2(lastScreenWidth, lastScreenHeight));
    }

    private void OnScreenSizeChanged(Vector2 oldSize)
    {
        // adjust logical size according to adjust mode
        switch (adjustMode)
        {
            case AdjustMode.FixedWidth:
                LogicalSize = UIUtility.AdjustHeightForScreenAspect(ReferenceSize, ViewHeightAdjust);
                break;
            case AdjustMode.FixedHeight:
                LogicalSize = UIUtility.AdjustWidthForScreenAspect(ReferenceSize, ViewHeightAdjust);
                break;
            case AdjustMode.Scale:
                if (oldSize != Vector2.zero)
                {
                    // Adjust the new size according to how the old size was adjusted.
                    Vector2 deltaScale = new Vector2(ReferenceSize.x / oldSize.x, ReferenceSize.y / oldSize.y);
                    LogicalSize = new Vector2(Screen.width * deltaScale.x, Screen.height * deltaScale.y);
                }
                else
                {
                    // Show as much of the background art as possible, centered on the middle of the level.
                    LogicalSize = UIUtility.AdjustSizeForScreenAspect(ReferenceSize, ViewHeightAdjust);
                }
                break;
        }

        // Make the camera view the right things
        Camera thisCamera = camera;
        // Orthographic size is half the visible height.
        thisCamera.orthographicSize = LogicalSize.y * 0.5f;
        // Pixel rects start at the bottom. Top alignment starts at 0 and frees the strip at the
        // top. Otherwise it starts at ViewHeightAdjust and frees the bottom strip.
        thisCamera.pixelRect = new Rect(
            0f,
            ViewAlignTopWhenAdjusted ? 0 : ViewHeightAdjust,
            Screen.width,
            Screen.height - ViewHeightAdjust
            );

        // Tell the UI system to actually do all of the stuff.
        UIContainer container = GetComponent<UIContainer>();
        if (container != null)
        {
            // Notice that this causes a layout invalidation
            container.SetSizeAndDoLayout(LogicalSize);
        }
    }

    private void CheckForScreenChange()
    {
        // Heights are compared after subtracting ViewHeightAdjust, so changing the adjust also
        // counts as a change.
        if ((lastScreenWidth != Screen.width ||
             lastScreenHeight != Screen.height - ViewHeightAdjust ||
             lastAlignTopWhenAdjusted != ViewAlignTopWhenAdjusted))
        {
            // The old size is passed before the fields are updated. Every component on this object
            // with OnScreenSizeChanged receives the message.
            gameObject.SendMessage("OnScreenSizeChanged", new Vector2(lastScreenWidth, lastScreenHeight), SendMessageOptions.DontRequireReceiver);
            lastScreenWidth  = Screen.width;
            lastScreenHeight = Screen.height - ViewHeightAdjust;
            lastAlignTopWhenAdjusted = ViewAlignTopWhenAdjusted;
        }
    }
}

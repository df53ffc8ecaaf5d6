/*
 * Sizes and places a banner strip and its layout view. Awake records the view's design size.
 * Initialize then sets the banner camera's pixel rectangle at the top or bottom of the screen,
 * shows or hides the offline banner, and lays the view out at a width stretched to the camera's
 * aspect. BannerTapped opens an external link, but only while the offline banner is shown.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AdBlockBannerController : MonoBehaviour
{
    #region Instance Variables

    public Camera         bannerCamera;
    public GameObject     offlineBanner;
    public UISpriteContainer bannerContainer;
    public View           view;

    private Vector2       referenceSize;

    #endregion  // Instance Variables

    #region Init and Destroy

    void Awake()
    {
        // Captured once, before any resize, so each later width adjustment starts from the
        // original design size rather than from an already stretched one.
        referenceSize = view.size;
    }

    #endregion  // Init and Destroy

    #region Public Schlub

    public void Initialize(int pixelHeight, bool alignTop, bool showOfflineBanner)
    {
        if (bannerCamera != null)
        {
            // Full screen width, pixelHeight tall; top alignment puts the bottom edge at
            // Screen.height - pixelHeight, otherwise at y 0.
            bannerCamera.pixelRect = new Rect(
                0f,
                alignTop ? ((float)Screen.height - pixelHeight) : 0,
                (float)Screen.width,
                (float)pixelHeight
                );
        }
        if (offlineBanner != null)
        {
            this.offlineBanner.gameObject.SetActive(showOfflineBanner);
            if (bannerContainer != null) 
            {
                bannerContainer.VerticalAnchor = (alignTop ? VerticalAnchor.Top : VerticalAnchor.Bottom);
            }
        }

        // Runs after the camera rectangle is set, so the aspect read below reflects the new strip.
        view.SetSizeAndDoLayout( this.AdjustWidthForScreenAspect() );
    }

    void BannerTapped(UIEvent e)
    {
        if (this.offlineBanner.gameObject.activeSelf)
        {
                Application.OpenURL("http://app.appsflyer.com/com.example.offlinegame?pid=TT&c=Offline_Banner1");
        }
    }

    /// <summary>
    /// Keeps the design height and derives the width from the camera's pixel aspect. Example: a
    /// 1080x150 strip has aspect 0.1389; with a design size of 3.2x0.5, the width becomes 0.5 /
    /// 0.1389 = 3.6.
    /// </summary>
    public Vector2 AdjustWidthForScreenAspect()
    {
        if (bannerCamera == null)
            return referenceSize;

        float aspect     = this.bannerCamera.pixelRect.height / this.bannerCamera.pixelRect.width;
        float assetAspect = referenceSize.y / referenceSize.x;

        Vector2 adjustedSize = referenceSize;
        if (aspect != assetAspect)
        {
            adjustedSize.x = adjustedSize.y / aspect;
        }

        return adjustedSize;
    }

    #endregion  // Public Schlub
}

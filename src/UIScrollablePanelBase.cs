/*
 * Scrolls content vertically inside a fixed-size panel with momentum and a rubber-band pull at
 * both ends, and forwards presses and taps to objects behind the panel. Awake creates a ScrollRoot
 * child whose local y is the scroll offset, plus optional depth-mask quads just above and below
 * the panel. OnPressAtPos forwards the press to the object under the pointer. OnDrag turns the
 * gesture into a scroll once the pointer moves far enough and cancels that press, and
 * UpdateScrolling moves the root each frame. Subclasses supply the content height through
 * SetTotalContentHeight.
 */
using System;
using UnityEngine;

public class UIScrollablePanelBase : UIContainer
{
    /// <summary>
    /// Object that last received a forwarded press, so it can be sent the matching release.
    /// </summary>
    GameObject sentPressTo;

    public Material depthMaskMaterial;

    Vector2 mLastPosition;
    Vector2 mLastPositionGuarded;
    float mLastOffsetGuarded;

    Vector3 pressedTouch;
    bool dragging;

    float speed = 0;//vertical/horizontal speed, if any
    float totalContentHeight;

    TextureQuad maskTop;
    TextureQuad maskBottom;

    public Transform ScrollRoot { get; private set; }

    protected override void Awake()
    {
        if (!Application.isPlaying)
            return;

        ScrollRoot = new GameObject("ScrollRoot").transform;
        ScrollRoot.parent = transform;
        // The root starts at the panel's top edge, which is the lowest legal offset.
        ScrollRoot.localPosition = new Vector3(0f, size.y * 0.5f, 0f);
        var cont = ScrollRoot.gameObject.AddComponent<UIContainer>();
        cont.size = new Vector2(size.x, 0f);
        cont.HorizontalAnchor = HorizontalAnchor.LeftAndRight;
        cont.layoutChildren = true;

        if (depthMaskMaterial != null)
        {
            // Quads 10 units tall sit flush against the top and bottom edges at z -1, in this
            // panel's layer, carrying depthMaskMaterial.
            maskTop = new GameObject("MaskTop", new Type[] { typeof(TextureQuad) }).GetComponent<TextureQuad>();
            maskTop.renderer.material = depthMaskMaterial;
            maskTop.transform.parent = transform;
            maskTop.transform.localScale = new Vector3(size.x, 10f, 1f);
            maskTop.transform.localPosition = new Vector3(0f, maskTop.transform.localScale.y * 0.5f + size.y * 0.5f, -1f);
            maskTop.gameObject.layer = gameObject.layer;

            maskBottom = new GameObject("MaskBottom", new Type[] { typeof(TextureQuad) }).GetComponent<TextureQuad>();
            maskBottom.renderer.material = depthMaskMaterial;
            maskBottom.transform.parent = transform;
            maskBottom.transform.localScale = new Vector3(size.x, 10f, 1f);
            maskBottom.transform.localPosition = new Vector3(0f, -(maskBottom.transform.localScale.y * 0.5f + size.y * 0.5f), -1f);
            maskBottom.gameObject.layer = gameObject.layer;
        }
    }

    void OnReleaseAtPos(Vector2 pos)
    {
        if (!dragging)
        {
            UICamera cam = UICamera.FindCameraForLayer(gameObject.layer);
            Ray ray = cam.camera.ScreenPointToRay(pos);
            RaycastHit hit;

            if (cam.RaycastPastObject(ray, gameObject, out hit))
            {
                hit.collider.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
                // A tap sends OnClick and then releases the forwarded press.
                if (sentPressTo != null)
                    sentPressTo.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
        }

        dragging = false;
    }

    void OnPressAtPos(Vector2 pos)
    {
        if (!dragging)
        {
            UICamera cam = UICamera.FindCameraForLayer(gameObject.layer);
            Ray ray = cam.camera.ScreenPointToRay(pos);
            RaycastHit hit;

            if (cam.RaycastPastObject(ray, gameObject, out hit))
            {
                hit.collider.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                sentPressTo = hit.collider.gameObject;
            }
        }
        dragging = false;
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            pressedTouch = Input.mousePosition;

            if (!dragging)
                speed = 0;
        }
    }

    void OnDrag(Vector2 delta)
    {
        float threshold = 0.02f * 2f * Screen.width;

        if (!dragging)
        {
            if ((Input.mousePosition - pressedTouch).magnitude > threshold)
            {
                dragging = true;
                speed = 0;

                mLastPosition = ScreenToContainerCoords(Input.mousePosition);
                mLastPositionGuarded = mLastPosition;
                mLastOffsetGuarded = actualScrollOffset;

                // Once the gesture becomes a drag, the pressed object gets OnPress(false) so it
                // does not stay pressed while the list scrolls.
                if (sentPressTo != null)
                    sentPressTo.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void Update()
    {
        if (!Application.isPlaying)
            return;

        UpdateScrolling();
    }

    void UpdateScrolling()
    {
        // For a 300-high panel with 1000-high content the offset may run from 150 to 850; shorter
        // content allows only 150.
        float maximum = Mathf.Max(totalContentHeight, size.y) - size.y * 0.5f;
        float minimum = size.y * 0.5f;

        float? edge = null;
        if (actualScrollOffset < minimum)
            edge = minimum;
        else if (actualScrollOffset > maximum)
            edge = maximum;

        if (edge != null)
        {
            // Out of range, the offset closes 5 times deltaTime of its distance to the bound each
            // frame and momentum drops to three quarters.
            actualScrollOffset += ((float)edge - actualScrollOffset) * Time.deltaTime * 5f;
            speed *= 0.75f;
        }

        if (dragging)
        {
            var pos = ScreenToContainerCoords(Input.mousePosition);
            // The first touch, when present, takes precedence over the mouse position.
            if (Input.touchCount > 0)
                pos = ScreenToContainerCoords(Input.GetTouch(0).position);
            
            float speed = pos.y - mLastPosition.y;
            mLastPosition = pos;

            this.speed = Mathf.Lerp(this.speed, speed, 0.5f);
            actualScrollOffset += speed;

            // Past a bound the offset moves by half the pointer travel since the last in-range
            // frame; in range the anchors follow.
            if (edge != null)
            {
                float d = pos.y - mLastPositionGuarded.y;
                actualScrollOffset = mLastOffsetGuarded + d * 0.5f;
            }
            else
            {
                mLastOffsetGuarded = actualScrollOffset;
                mLastPositionGuarded = pos;
            }
        }
        else
        {
            actualScrollOffset += this.speed;
            this.speed *= 0.98f;
        }

        // Subclasses are notified only while momentum is nonzero, not for easing back at zero
        // speed.
        if (Mathf.Abs(this.speed) > 0)
        {
            Scrolling();
        }
    }

    protected virtual void Scrolling()
    {
    }

    public void SetScroll(float y)
    {
        speed = 0;
        // y is measured downward from the content's top, so 0 is the top position; it is not
        // clamped, and an out-of-range value is eased back by UpdateScrolling.
        actualScrollOffset = y + size.y * 0.5f;
    }

    protected float actualScrollOffset
    {
        get
        {
            return ScrollRoot.localPosition.y;
        }
        set
        {
            if (ScrollRoot == null)
                return;

            // Only y changes; the root's x and z are kept.
            var scroll = ScrollRoot.localPosition;
            scroll.y = value;
            ScrollRoot.localPosition = scroll;
        }
    }

    protected void SetTotalContentHeight(float height)
    {
        totalContentHeight = height;
    }

    protected void DestroyObjectsOnScrollRoot()
    {
        // Counts down from the last child and hands each one to DestroyObject.
        for (int i = ScrollRoot.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyObject(ScrollRoot.GetChild(i).gameObject);
        }
    }
}

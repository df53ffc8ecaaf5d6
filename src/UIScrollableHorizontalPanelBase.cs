/*
 * Scrolls a set of child cells inside a fixed-size panel along one or both axes, with momentum
 * after release and a rubber-band pull at the edges. Awake creates a ScrollRoot child whose local
 * position is the scroll offset. MoveChildrenToScrollRoot moves content under that root, and
 * CalculateContentSize shifts it to start at the root's origin and measures it. Each frame
 * UpdateScrolling reads the press and drag state left by OnPress and OnDrag, eases back any
 * overshoot and applies the offset. UpdateCellVisibility then activates cells that overlap the
 * panel, deactivates the rest and fires the appear and disappear callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScrollableHorizontalPanelBase : UIContainer
{
    public enum ScrollAxis
    {
        Horizontal,
        Vertical,
        Both,
    }

    /// <summary>
    /// Invoked each frame after the new offset is computed and before it is applied; the handler
    /// may rewrite the offset, and isDragging tells whether a drag is in progress.
    /// </summary>
    public delegate void CustomScrollLogicHandler(ref Vector2 scrollOffset, bool isDragging);

    public Action<UIScrollablePanelCell> OnCellAppear;
    public Action<UIScrollablePanelCell> OnCellDisappear;

    public Material depthMaskMaterial;
    public ScrollAxis scrollAxis;

    /// <summary>
    /// Pointer position in panel coordinates on the previous drag frame; its difference to the
    /// current position is that frame's scroll delta.
    /// </summary>
    Vector2 mLastPosition;
    /// <summary>
    /// Pointer position and offset at the last drag frame spent inside the bounds; past an edge the
    /// offset is rebuilt from these two anchors.
    /// </summary>
    Vector2 mLastPositionGuarded;
    Vector2 mLastOffsetGuarded;

    Vector3 pressedTouch;
    bool dragging;

    /// <summary>
    /// Offset change per frame, not per second: while coasting it is added to the offset once each
    /// frame.
    /// </summary>
    Vector2 speed = Vector2.zero;//vertical/horizontal speed, if any
    /// <summary>
    /// Content extent, measured by CalculateContentSize or set directly; it fixes how far the
    /// offset may travel on each axis.
    /// </summary>
    Vector2 totalContentSize;
	
	public CustomScrollLogicHandler CustomScrollLogic;

    public Action OnUpdated;

    public Transform ScrollRoot { get; private set; }
    public float edgeDamping = 0.5f;
    /// <summary>
    /// Fraction of the remaining overshoot closed per second; with 5 at 60 frames per second, each
    /// frame closes about a twelfth of it.
    /// </summary>
    public float edgeSeekSpeed = 5f;
    /// <summary>
    /// Per-frame momentum multiplier after release; at 0.98 the speed halves in about 34 frames.
    /// </summary>
    public float damping = 0.98f;
    /// <summary>
    /// Share of pointer travel passed on to the offset while dragging past an edge.
    /// </summary>
    public float edgeElasticity = 0.5f;
	
	/// <summary>
	/// Lets outside code read or set the momentum, in offset units per frame, for example to start
	/// a coast.
	/// </summary>
	public Vector2 Speed
	{
		get
		{
			return speed;
		}
		set
		{
			speed = value;
		}
	}

    protected override void Awake()
    {
        // Only play mode builds the root; in the editor ScrollRoot stays null.
        if (!Application.isPlaying)
            return;

        ScrollRoot = new GameObject("ScrollRoot").transform;
        ScrollRoot.parent = transform;
        // The root starts at the panel's bottom-left corner, which is the start offset once
        // content is shifted to begin at zero.
        ScrollRoot.localPosition = new Vector3(-size.x * 0.5f, -size.y * 0.5f, 0f);
        var cont = ScrollRoot.gameObject.AddComponent<UIContainer>();
        cont.size = new Vector2(0f, size.y);
        cont.VerticalAnchor = VerticalAnchor.TopAndBottom;
        cont.layoutChildren = true;
    }

    public void MoveChildrenToScrollRoot()
    {
        List<Transform> children = new List<Transform>();

        // Children are collected first because reparenting them while enumerating the transform
        // would change the collection being walked.
        foreach (Transform child in transform)
        {
            if (child == ScrollRoot)
                continue;

            children.Add(child);    
        }

        foreach (var child in children)
        {
            child.parent = ScrollRoot;
            // Containers start inactive so the visibility pass turns on only those in view and
            // fires their appear callbacks.
            if (child.GetComponent<UIContainer>() != null)
                child.gameObject.SetActiveRecursively(false);
        }

        CalculateContentSize();
    }

    public void CalculateContentSize(bool fromTop = false)
    {
        // Sentinels far outside any real position, so the first counted child sets both bounds;
        // only UIContainer children not flagged excludeInAutoBounds are counted.
        Vector2 minimum = Vector2.one * 9999f;
        Vector2 maximum = Vector2.one * -9999f;

        foreach (Transform child in ScrollRoot)
        {
            var container = child.GetComponent<UIContainer>();
            var c = child.GetComponent<UIScrollablePanelCell>();
            bool exclude = c != null ? c.excludeInAutoBounds : false;

            if (container != null && !exclude)
            {
                minimum.x = Mathf.Min(minimum.x, container.transform.localPosition.x - container.size.x * 0.5f);
                minimum.y = Mathf.Min(minimum.y, container.transform.localPosition.y - container.size.y * 0.5f);

                maximum.x = Mathf.Max(maximum.x, container.transform.localPosition.x + container.size.x * 0.5f);
                maximum.y = Mathf.Max(maximum.y, container.transform.localPosition.y + container.size.y * 0.5f);
            }
        }

        // Shifting every child by the negative minimum puts the bounding box's lower-left corner
        // at the root's origin.
        float offsetX = -minimum.x;
        float offsetY = -minimum.y;

        // Content shorter than the panel is raised by the slack so it sits against the top; a
        // 300-high panel with 200-high content adds 100.
        if (fromTop)
            offsetY += Mathf.Max((size.y - (maximum.y - minimum.y)), 0);

        foreach (Transform child in ScrollRoot)
            child.localPosition += new Vector3(offsetX, offsetY, 0);

        totalContentSize = maximum - minimum;
        actualScrollOffset = size * -0.5f;
        UpdateCellVisibility();
    }

    void OnEnable()
    {
        if (!Application.isPlaying)
            return;

        // All cells are switched off first so the next pass treats each visible cell as newly
        // appearing.
        DisableAllCells();
        UpdateCellVisibility();
    }

    void OnDisable()
    {
        if (!Application.isPlaying)
            return;

        DisableAllCells();
    }

    void OnReleaseAtPos(Vector2 pos)
    {
        // A release without a drag counts as a tap: the ray skips this panel's own collider and
        // OnClick goes to what lies behind it.
        if (!dragging)
        {
            UICamera cam = UICamera.FindCameraForLayer(gameObject.layer);
            Ray ray = cam.camera.ScreenPointToRay(pos);
            RaycastHit hit;

            if (cam.RaycastPastObject(ray, gameObject, out hit))
            {
                hit.collider.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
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
                speed = Vector2.zero;
        }
    }
	

    void OnDrag(Vector2 delta)
    {
        // A drag begins once the pointer is 4% of the screen width from the press point, 43.2
        // pixels on a 1080-wide screen.
        float threshold = 0.02f * 2f * Screen.width;

        if (!dragging)
        {
            if ((Input.mousePosition - pressedTouch).magnitude > threshold)
            {
                dragging = true;
                speed = Vector2.zero;

                mLastPosition = ScreenToContainerCoords(Input.mousePosition);
                mLastPositionGuarded = mLastPosition;
                mLastOffsetGuarded = actualScrollOffset;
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
        Vector2 scrollOffset = actualScrollOffset;

        // The overshot vertical bound, or null when in range, judged from the offset at the start
        // of the frame.
        float? edge = null;

        if (scrollAxis != ScrollAxis.Horizontal)
        {
            // For a 300-high panel with 1000-high content the offset may run from -850 to -150;
            // shorter content makes both bounds equal.
            float maximum = -size.y * 0.5f;
            float minimum = -Mathf.Max(0, totalContentSize.y - size.y) - size.y * 0.5f;

            if (actualScrollOffset.y < minimum)
                edge = minimum;
            else if (actualScrollOffset.y > maximum)
                edge = maximum;

            if (edge != null)
            {
                // Eases back toward the bound and damps momentum so coasting stops pushing
                // outward.
                scrollOffset.y += ((float)edge - scrollOffset.y) * Time.deltaTime * edgeSeekSpeed;
                speed.y *= edgeDamping;
            }
        }

        float? edgeH = null;

        if (scrollAxis != ScrollAxis.Vertical)
        {
            float maximum = -size.x * 0.5f;
            float minimum = -Mathf.Max(0, totalContentSize.x - size.x) - size.x * 0.5f;

            if (actualScrollOffset.x < minimum)
                edgeH = minimum;
            else if (actualScrollOffset.x > maximum)
                edgeH = maximum;

            if (edgeH != null)
            {
                scrollOffset.x += ((float)edgeH - scrollOffset.x) * Time.deltaTime * edgeSeekSpeed;
                speed.x *= edgeDamping;
            }
        }

        if (dragging)
        {
            var newPos = ScreenToContainerCoords(Input.mousePosition);
            // This frame's pointer delta; the axis not scrolled is zeroed.
            Vector2 speed = newPos - mLastPosition;
            mLastPosition = newPos;

            if (scrollAxis == ScrollAxis.Horizontal)
                speed.y = 0;

            if (scrollAxis == ScrollAxis.Vertical)
                speed.x = 0;

            // Half old, half new momentum smooths jitter, so the speed left at release is a short
            // average of recent deltas.
            this.speed = Vector2.Lerp(this.speed, speed, 0.5f);
            scrollOffset += speed;

            // Past an edge the offset becomes the anchor plus scaled pointer travel since the
            // anchor, instead of following one to one.
            if (edge != null)
                scrollOffset.y = mLastOffsetGuarded.y + (newPos.y - mLastPositionGuarded.y) * edgeElasticity;

            if (edgeH != null)
                scrollOffset.x = mLastOffsetGuarded.x + (newPos.x - mLastPositionGuarded.x) * edgeElasticity;

            // Anchors advance only while both axes are in range, so the pull is measured from
            // where the edge was crossed.
            if (edge == null && edgeH == null)
            {
                mLastOffsetGuarded = scrollOffset;
                mLastPositionGuarded = newPos;
            }
        }
        else
        {
            scrollOffset += this.speed;
            this.speed *= damping;
        }
        
		if (CustomScrollLogic != null)
			CustomScrollLogic(ref scrollOffset, dragging);

        // Offset and visibility are applied only when something changed; speed keeps shrinking
        // toward zero after release rather than being cut off.
        if (this.speed.sqrMagnitude > 0 || scrollOffset != actualScrollOffset)
        {
            actualScrollOffset = scrollOffset;

            UpdateCellVisibility();
            Scrolling();
        }

        if (OnUpdated != null)
            OnUpdated();
    }

    /// <summary>
    /// Hook for subclasses, called after each applied offset change.
    /// </summary>
    protected virtual void Scrolling()
    {
    }

    public void UpdateCellVisibility()
    {
        foreach (Transform child in ScrollRoot)
        {
            var cont = child.GetComponent<UIScrollablePanelCell>();

            if (cont == null)
                continue;

            // The cell rectangle, taken relative to the panel's center, is tested for overlap with
            // the panel rectangle; any partial overlap counts as visible.
            Vector3 posDiff = cont.transform.position - transform.position;
            float left = posDiff.x - cont.size.x * 0.5f;
            float right = posDiff.x + cont.size.x * 0.5f;
            float top = posDiff.y + cont.size.y * 0.5f;
            float bot = posDiff.y - cont.size.y * 0.5f;

            bool contIsIn = left < size.x * 0.5f && right > -size.x * 0.5f && top > -size.y * 0.5f && bot < size.y * 0.5f;

            // Only state changes act, so AppearInPanel or DisappearFromPanel runs once per
            // transition, before the active flag flips.
            if (!contIsIn && cont.gameObject.active)
            {
                var cell = cont.GetComponent<UIScrollablePanelCell>();
                if (cell != null)
                    cell.DisappearFromPanel();

                cont.gameObject.active = false;

                if (OnCellDisappear != null)
                    OnCellDisappear(cont);
            }
            else if (contIsIn && !cont.gameObject.active)
            {
                var cell = cont.GetComponent<UIScrollablePanelCell>();
                if (cell != null)
                    cell.AppearInPanel();

                cont.gameObject.active = true;

                if (OnCellAppear != null)
                    OnCellAppear(cont);
            }
        }
    }

    /// <summary>
    /// s is a negative distance from the start: for a 400 by 300 panel with 1000 by 300 content, s
    /// of (-300, 0) gives offset (-500, -150). Results are clamped to the legal range and momentum
    /// stops.
    /// </summary>
    public void SetScroll(Vector2 s)
    {
        speed = Vector2.zero;

        var o = s - size * 0.5f;

        var min = new Vector2(-size.x * 0.5f, -size.y * 0.5f);
        var max = new Vector2(-Mathf.Max(0f, totalContentSize.x - size.x) - size.x * 0.5f, -Mathf.Max(0f, totalContentSize.y - size.y) - size.y * 0.5f);

        actualScrollOffset = Vector2.Max(Vector2.Min(o, min), max);
        UpdateCellVisibility();
    }

    /// <summary>
    /// The offset is the root's local position; the setter sets z to zero and does nothing before
    /// Awake has made the root.
    /// </summary>
    protected Vector2 actualScrollOffset
    {
        get
        {
            return ScrollRoot.localPosition;
        }
        set
        {
            if (ScrollRoot == null)
                return;

            ScrollRoot.localPosition = value;
        }
    }

    /// <summary>
    /// Height is set to the panel's own, so the vertical range collapses and only horizontal
    /// scrolling remains.
    /// </summary>
    public void SetTotalContentWidth(float width)
    {
        totalContentSize.x = width;
        totalContentSize.y = size.y;
        UpdateCellVisibility();
    }

    public void SetTotalContentSize(float width, float height)
    {
        totalContentSize.x = width;
        totalContentSize.y = height;
        UpdateCellVisibility();
    }

    /// <summary>
    /// Deactivates active cells and fires OnCellDisappear without calling DisappearFromPanel.
    /// </summary>
    void DisableAllCells()
    {
        if (ScrollRoot == null)
            return;

        foreach (Transform child in ScrollRoot)
        {
            var cont = child.GetComponent<UIScrollablePanelCell>();

            if (cont == null)
                continue;

            if (cont.gameObject.active)
            {
                cont.gameObject.active = false;
          
                if (OnCellDisappear != null)
                    OnCellDisappear(cont);
            }
        }
    }
}

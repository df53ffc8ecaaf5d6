using UnityEngine;
/// <summary>
/// UIContainer is used to position it's children based on its HorizontalAnchors/VerticalAnchors properties and size.
/// UIContainer can `be put inside another UIContainer.  You can use UIContainers to scale, layout in a row/column, 
/// or snap widgets.
/// 
/// The root container will provide its Size with NGUI's root panel's size.
/// Children containers will act like panels (with no clipping) by giving a different size than their parent.  
/// UIContainer's type are derivatives of it's HorizontalAnchor/VerticalAnchor values.
/// 
/// Any transform that has scripts being attached to it that implements IHasContainer
/// will be notified with Screen Size is changed, then it'll request IHasContainer to update it's position.
/// 
/// You should use '0' or Relative size only for only one dimension at a time.
/// </summary>
[ExecuteInEditMode]
public class UIContainer : MonoBehaviour
{
    /// <summary>
    /// Containers start at zero size. Zero means no layout until a real size arrives.
    /// </summary>
    public UIContainer()
    {
        this.size = new Vector2(0.0f, 0.0f);
    }

    /// <summary>
    /// The size of this container.
    /// </summary>
    public Vector2 size;

    /// <summary>
    /// Scales the children containers if Size.x/Size.y is smaller than scaleChildrenThreshold.x/
    /// scaleChildrenThreshold.y respectively.
    /// 
    /// E.g. If Size.x of the parent container is equal to half of 'scaleChildrenThreshold.x', the width
    /// of the children containers will be scaled by 'scaleFactorIfParentTooSmall / 0.5'.
    /// </summary>
    public Vector2 scaleChildrenThreshold;

    /// <summary>
    /// The value to scale the children containers if the parent's size is smaller than the
    /// threshold. It'll apply the scale factor to the children only.
    /// </summary>
    public float scaleFactorIfParentTooSmall;

    /// <summary>
    /// Defines the size to the container.
    /// </summary>
    public HorizontalAnchor HorizontalAnchor;
    
    /// <summary>
    /// Defines the size to the container.
    /// </summary>
    public VerticalAnchor VerticalAnchor;

    /// <summary>
    /// Move children to different positions based on their size and position in the array.
    /// Set to 'false' reduces GC, but 'true' allows your children to be placed at different
    /// positions to remain relative to the other childrens' sizes.
    /// 
    /// Do not manipulate  'layoutChildren' at runtime, or else the children will not have 
    /// proper positions.
    /// 
    /// Setting 'layoutChildren' to 'true' also causes the dynamic allocation of arrays and classes.
    /// </summary>
    public bool layoutChildren;
    public int depth;
    protected Vector2 lastSize;

    /// <summary>
    /// Called on app loading.
    /// </summary>
    protected virtual void Awake()
    {
        // Matching lastSize to size makes the first layout delta zero, so children are not moved
        // on load.
        lastSize = size;
        DoLayout();
    }

    /// <summary>
    /// Every frame, this function will be called to check if its size has changed.
    /// If the size changed to zero, it will avoid updating since it'll cause an
    /// Arithmetic Exception since we divide by zero in a couple of places.
    /// </summary>
    void LateUpdate()
    {
        // Polls size once per frame, so direct writes to size are still laid out.
        if(lastSize == size) {
            return;
        }
        // dividing by zero is bad
        if(lastSize.x == 0 || lastSize.y == 0) {
            // The new size becomes the baseline without any layout, so children do not jump when
            // the size leaves zero.
            lastSize = size;
            return;
        }
        DoLayout();
        lastSize = size;
    }

    /// <summary>
    /// If 'size' changes at runtime, then you want to change it with "ChangeSize(Vector2 size)" to
    /// lay out its children properly.
    /// </summary>
    /// <param name="newSize">the new size of this container.</param>
    public virtual void SetSizeAndDoLayout(Vector2 newSize)
    {
        // Records the old size so that DoLayout sees the difference. lastSize is set again
        // afterwards because DoLayout can return before updating it.
        lastSize = size;
        size = newSize;
        DoLayout();
        lastSize = size;
    }

    /// <summary>
    /// Gets the position and size change for the object, using 'width' and 
    /// 'height' to parameterize positional change.
    /// 
    /// When the object's size is anchored to horizontal or vertical center, 
    /// the positional change will be half of changedSize in the anchored direction. 
    /// If the object is anchored to horizontal/vertical left/right/top/bottom, the 
    /// objects get no changes for size in that respective dimension.
    /// </summary>
    /// <param name="changedSize">Size of the object</param>
    /// <param name="dtPos">Delta position</param>
    /// <param name="dtSize">Delta size</param>
    private void GetChangesFromLayout(HorizontalAnchor h, VerticalAnchor v, 
         Vector2 changedSize, out Vector3 dtPos, out Vector2 dtSize)
    {
        // Worked example with width grown by 100: a LeftAndRight child grows by 100, a Left child
        // moves by -50, and a Right child moves by +50. Anchors not listed get no change in that
        // axis. Vertical Relative grows the child by half the change.
        dtPos = Vector3.zero;
        dtSize = Vector2.zero;

        switch (h)
        {
            case HorizontalAnchor.LeftAndRight:
                dtSize.x = changedSize.x;
                break;
            case HorizontalAnchor.Left:
                dtPos.x -= changedSize.x * 0.5f;
                break;
            case HorizontalAnchor.Right:
                dtPos.x += changedSize.x * 0.5f;
                break;
        }

        switch (v)
        {
            case VerticalAnchor.TopAndBottom:
                dtSize.y = changedSize.y;
                break;
            case VerticalAnchor.Top:
                dtPos.y += changedSize.y * 0.5f;
                break;
            case VerticalAnchor.Bottom:
                dtPos.y -= changedSize.y * 0.5f;
                break;
            case VerticalAnchor.Relative:
                dtSize.y = changedSize.y * 0.5f;
                break;
        }
    }

    /// <summary>
    /// The function to move all the children around.  It moves the children 
    /// position in an anti-clockwise order with the top-left corner as the
    /// starting point.
    /// </summary>
    public virtual void DoLayout()
    {
        // No positional change for the children of this container.
        if (!layoutChildren ||
            (size.x == 0 && size.y == 0))
        {
            return;
        }

        // Setup lastSize to prevent right/left/top/bottom containers from jumping.
        if(lastSize.x == 0 && lastSize.y == 0) {
            // A first layout from zero uses a zero delta instead of the full size.
            lastSize = size;
        }
        Vector3 dtSize = size - lastSize;
        lastSize = size;

        foreach (Transform tr in transform)
        {
            Transform trans = tr;

            // Check for instantiator
            UIContainer container = trans.GetComponent<UIContainer>();
            if (container == null)
            {
                Instantiator instantiatorChild
                    = trans.GetComponent<Instantiator>();
                if (instantiatorChild != null &&
                    instantiatorChild.GetInstance() != null)
                {
                    trans = instantiatorChild.GetInstance().transform;
                }
            }

            container = trans.GetComponent<UIContainer>();
            if (container != null)
            {
                Vector3 dtPos;
                Vector2 dtChildSize;
                GetChangesFromLayout(container.HorizontalAnchor, container.VerticalAnchor, 
                    dtSize, out dtPos, out dtChildSize);

                if (scaleChildrenThreshold.y > 0 && container.scaleFactorIfParentTooSmall > 0)
                {
                    // Only the y axis is tested, and the child's own factor is used. Example:
                    // threshold 600, size 300, factor 0.5 gives 1 - 0.5*0.5 = 0.75. At or above
                    // the threshold the scale returns to 1.
                    float scaler = size.y < scaleChildrenThreshold.y ? 
                        1 - (scaleChildrenThreshold.y - size.y) / scaleChildrenThreshold.y * container.scaleFactorIfParentTooSmall : 1;
                    container.transform.localScale = Vector3.one * scaler;
                }

                // Applies the scaling
                container.size += dtChildSize;
                container.transform.localPosition += dtPos;
                container.DoLayout();
            }

            // Sprite containers are resized through localScale, not size. A child that has both
            // components receives both treatments.
            UISpriteContainer spriteContainer = trans.GetComponent<UISpriteContainer>();
            if (spriteContainer != null)
            {
                Vector3 dtPos;
                Vector2 dtChildSize;
                GetChangesFromLayout(spriteContainer.HorizontalAnchor, spriteContainer.VerticalAnchor,
                    dtSize, out dtPos, out dtChildSize);

                if(spriteContainer.MaintainAspect) {
                    float currentAspect = spriteContainer.transform.localScale.x
                                          / spriteContainer.transform.localScale.y;
                    // The larger delta wins and the other is derived from the current aspect
                    // ratio. With scale (200,100) and a delta of (0,40), x grows by 80. Equal
                    // magnitudes are left unchanged.
                    if(Mathf.Abs(dtChildSize.y) > Mathf.Abs(dtChildSize.x)) {
                        dtChildSize.x = dtChildSize.y * currentAspect;
                    } else if(Mathf.Abs(dtChildSize.x) > Mathf.Abs(dtChildSize.y)) {
                        dtChildSize.y = dtChildSize.x * (1f / currentAspect);
                    }
                }

                spriteContainer.transform.localScale
                    += new Vector3(dtChildSize.x, dtChildSize.y);
                spriteContainer.transform.localPosition += dtPos;

                if(spriteContainer.Square) {
                    Vector3 scale = spriteContainer.transform.localScale;
                    // Shrinks the larger axis down to the smaller one.
                    if(scale.x < scale.y) {
                        scale.y = scale.x;
                    } else {
                        scale.x = scale.y;
                    }
                    spriteContainer.transform.localScale = scale;
                }
            }
        }

        BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            // The collider follows the container in x and y and keeps its own depth.
            boxCollider.size = new Vector3(size.x, size.y, boxCollider.size.z);
        }
    }

    /// <summary>Converts screen pixel coordinates into this container's coordinates.</summary>
    public Vector2 ScreenToContainerCoords(Vector2 screenPos) {
        UICamera topCamera = UICamera.FindCameraForLayer(gameObject.layer);
        // The result is an offset from the container's world position. It ignores rotation and
        // scale, and z is dropped.
        Vector3 worldSpace = topCamera.camera.ScreenToWorldPoint(screenPos);
        return (worldSpace - transform.position);
    }
}

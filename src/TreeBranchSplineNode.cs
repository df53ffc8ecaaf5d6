/*
 * Keeps a spline node positioned against the object in attachedTo. If that object has a
 * TreeBranchSpline in its children, the node is placed on that spline and pushed sideways from it;
 * otherwise it sits attachmentOffset units above the object. UpdateAttachedTo either snaps from
 * the node's current position and records the distance along the spline, or reuses the recorded
 * distance so the node follows the spline as it changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreeBranchSplineNode : SplineNode
{
    public GameObject   attachedTo;
    public float        attachmentOffset; // Amount to move the node off of the object it's attached to.
    /// <summary>
    /// Distance along the attached spline, written when UpdateAttachedTo is called with true and
    /// read back when it is called with false.
    /// </summary>
    public float        snapAtSplineLength;
    public JuicyUtilities.AutomaticUpdater autoUpdater  = new JuicyUtilities.AutomaticUpdater();

    public void UpdateAttachedTo(bool updatePosition)
    {
        if(attachedTo != null)
        {
            TreeBranchSpline tree = attachedTo.GetComponentInChildren<TreeBranchSpline>();
            if(tree != null)
            {
                Vector3 targetPos = Vector3.zero;
                float normalizedParam = 0f;
                if(updatePosition)
                {
                    // First find the closest "parameter" to our position on the spline.
                    normalizedParam = tree.GetClosestPointParam(transform.position, 5, 0f, 1f, 0.01f);
                    // Then get the spline position at that point.
                    targetPos = tree.GetPositionOnSpline (normalizedParam);
                    // store the spline length for later.
                    float splineLength = tree.ConvertNormalizedParameterToDistance (normalizedParam);
                    if(splineLength != snapAtSplineLength)
                        snapAtSplineLength = splineLength;
                }
                else
                {
                    normalizedParam = tree.ConvertDistanceToNormalizedParameter(snapAtSplineLength);
                    targetPos = tree.GetPositionOnSpline (normalizedParam);
                }
                Vector3 tan = tree.GetTangentToSpline (normalizedParam);
                // Rotates the tangent 90 degrees clockwise in the XY plane, ignoring z; for
                // example, a tangent of (1,0,0) gives (0,-1,0), so a positive attachmentOffset
                // moves the node below a branch that runs right.
                Vector3 perpVec = new Vector3 (tan.y, -tan.x, 0);
                // Normalizing makes attachmentOffset a distance in world units, whatever the
                // tangent's length.
                perpVec.Normalize ();
                targetPos += perpVec * attachmentOffset;
                if(targetPos != transform.position)
                    transform.position = targetPos;
            }
            else
            {
                // With no spline found, the offset is applied straight up in world space rather
                // than perpendicular to a branch.
                Vector3 targetPos = attachedTo.transform.position + Vector3.up * attachmentOffset;
                if(targetPos != transform.position)
                    transform.position = targetPos;
            }
        }
    }

    void Awake()
    {
        // The updater is set to fire every second; Update itself does nothing.
        autoUpdater.mode = JuicyUtilities.AutomaticUpdater.UpdateMode.EveryXSeconds;
        autoUpdater.deltaSeconds = 1f;
    }

    void Update ()
    {
    }
}

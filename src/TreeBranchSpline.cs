using UnityEngine;

/// <summary>
/// The spline along a tree branch that TreeBranchSplineNodes attach to.
/// </summary>
public class TreeBranchSpline : Spline
{
}

// Stand-in for SuperSplines (SplineNode): a control point of the Spline above it, placed by its transform.
using UnityEngine;

public class SplineNode : MonoBehaviour
{
}

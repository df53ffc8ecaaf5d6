/*
 * Marks a height in the editor with a 30-unit line to the right and the tutorial icon.
 */
using UnityEngine;

public class TutorialHeightMarker : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, transform.position + Vector3.right*30);
        Gizmos.DrawIcon(transform.position, "tutorial_icon");
    }
}

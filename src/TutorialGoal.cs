/*
 * Stores one tutorial goal's speech, goal text, helper type and Tuka delay, and marks its position
 * in the editor with a 30-unit line and icon.
 */
using UnityEngine;

public class TutorialGoal : MonoBehaviour
{
    public string tukaSpeech;
    public string goalText;
    public enum Helper{None, Finger, Tilt}
    public Helper helper;
    public float tukaDelay = 2;

    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, transform.position + Vector3.right*30);
        Gizmos.DrawIcon(transform.position, "tutorial_icon");
    }
}

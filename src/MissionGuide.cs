/*
 * Holds the two labels for a mission guide's text and progress.
 */
using UnityEngine;

public class MissionGuide : MonoBehaviour
{
	public UILabel text;
	public UILabel progressText;
}

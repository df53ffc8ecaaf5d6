/*
 * Builds time-stamped PNG names for screenshots and records a request for a high-resolution shot.
 */
using UnityEngine;
public class CaptureScreenshot : MonoBehaviour
{
	//Config 
    bool takeHiResShot = false;
	public int resWidth = 2550; 
    public int resHeight = 3300;
	
	public static string ScreenShotName(int width, int height) {
	  // The name combines the given width and height with the current local time.
	  return string.Format("{0}/screen_{1}x{2}_{3}.png", 
	                       "/ScreenShots/", 
	                       width, height, 
	                       System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
 
	public void TakeHiResShot() {
	  takeHiResShot = true;
	}
}

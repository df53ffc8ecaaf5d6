using UnityEngine;


public class MapMenuCamera : MonoBehaviour {
    private int lastScreenWidth;
    private int lastScreenHeight;
    
    public UIScrollableHorizontalPanelBase panel;
    
    private void OnEnable() {
        UpdateOrthoSize();
    }
    private void Update() {
        // Both fields start at zero, so the first Update recomputes even after OnEnable has run,
        // and later frames skip work until the screen size changes.
        if(lastScreenWidth == Screen.width && lastScreenHeight == Screen.height) {
            return;
        }
        
        UpdateOrthoSize();

        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
    }
    private void UpdateOrthoSize() {
        if(camera != null) {
            // Holds the visible width at 3.2 world units; at 1080x1920, height is 5.69 and
            // orthographicSize is 2.84.
            var targetHeight = 3.2f *((float)Screen.height / (float)Screen.width);
            camera.orthographicSize = targetHeight / 2.0f;
            // The panel keeps its width and its height is set to the visible height.
            panel.SetSizeAndDoLayout(new Vector2(panel.size.x, targetHeight));
        }
    }
}

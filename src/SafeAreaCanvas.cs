using UnityEngine;
/// <summary>
/// Class that forcibly changes the canvas scaler to scale the safe area of the screen instead of the actual resolution.
/// </summary>
public class SafeAreaCanvas : MonoBehaviour
{
    /// <summary>
    /// Last width of the screen (updated each frame).
    /// </summary>
    private int lastWidth;
    /// <summary>
    /// Last height of the screen (updated each frame).
    /// </summary>
    private int lastHeight;
    /// <summary>
    /// Reference to the Canvas RectTransform.
    /// </summary>
    private RectTransform rectTransform;
    /// <summary>
    /// Public accessor for the attached Component of this type.
    /// </summary>
    public RectTransform RectTransform {
        get {
            if(this.rectTransform == null) {
                this.rectTransform = this.GetComponent<RectTransform>();
            }
            return this.rectTransform;
        }
    }
    /// <summary>
    /// The size is stored before the first update, so Update does not redo it on the first frame.
    /// </summary>
    protected void Start() {
        this.lastWidth = Screen.width;
        this.lastHeight = Screen.height;

        this.UpdateSafeArea();
    }
    /// <summary>
    /// Main method. Called each frame. Checks whether the size of the screen has been changed and updates the safe screen.
    /// </summary>
    private void Update() {
        // The safe area is recomputed only when the screen size changes. A safe-area change at the
        // same resolution goes unnoticed.
        if(this.lastWidth != Screen.width || this.lastHeight != Screen.height) {
            this.UpdateSafeArea();
        }
        this.lastWidth  = Screen.width;
        this.lastHeight = Screen.height;
    }
    /// <summary>
    /// Updates the safe area by changing the anchors to fit the safe screen.
    /// </summary>
    private void UpdateSafeArea() {
        this.RectTransform.anchorMin = Vector2.zero;
        this.RectTransform.anchorMax = Vector2.one;
        // The offsets are cleared and the size is taken once, so that neither the previous safe area nor the
        // offsetMin just set shrinks the canvas size that both offsets are measured against.
        this.RectTransform.offsetMin = this.RectTransform.offsetMax = Vector2.zero;
        var size = this.RectTransform.rect.size;
        // Screen.safeArea is in pixels and is turned into a fraction of the screen, then into
        // canvas units. Example: with xMin 44 on a 1170-pixel width and a rect 1000 wide, the left
        // offset is about 37.6.
        this.RectTransform.offsetMin = new Vector2(Screen.safeArea.xMin / Screen.width * size.x, Screen.safeArea.yMin / Screen.height * size.y);
        // The max offsets are negative distances from the right and top edges, which is why the
        // full rect width and height are subtracted.
        this.RectTransform.offsetMax = new Vector2(Screen.safeArea.xMax / Screen.width * size.x - size.x, Screen.safeArea.yMax / Screen.height * size.y - size.y);
    }
}

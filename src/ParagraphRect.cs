using DG.Tweening;
using UnityEngine;

/// <summary>
/// Script assinged to the paragraph. This script reduces the width of a paragraph, if the resolution
/// exceeds some value (explained later). This is done so all images get a perfect 16:9 ratio. The script
/// should work with any ratio (I think).
/// </summary>
public class ParagraphRect : MonoBehaviour
{
    /// <summary>
    /// The parent of the image. this rect should be scaled down by some constant value.
    /// </summary>
    [SerializeField]
    private RectTransform parentTransform;
    [SerializeField]
    private RectTransform rectTransform;
    private void Update() {
        // Above 800 units the negative sizeDelta takes off the excess, which holds the width at
        // 800. Example: a parent 1000 wide gives −200, so the rect is 800 wide if its anchors
        // stretch.
        if(this.parentTransform.rect.size.x > 800) {
            this.rectTransform.sizeDelta = new Vector2((800 - this.parentTransform.rect.size.x), rectTransform.sizeDelta.y);
        } else {
            // At 800 or less a zero delta leaves the rect the full width of the parent.
            this.rectTransform.sizeDelta = new Vector2(0, this.rectTransform.sizeDelta.y);
        }
    }

}

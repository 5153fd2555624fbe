using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class representing a story part text printed by the InkController. Requires Component Text.
/// </summary>
public class InkText : MonoBehaviour
{
    /// <summary>
    /// Reference to the attached Component Text.
    /// </summary>
    [SerializeField]
    private Text text;
    /// <summary>
    /// Reference to the attached Component Text.
    /// </summary>
    public Text Text => this.text;

    private void Awake() {
        // The Text alpha is zeroed at once; Show fades it in later.
        this.Text.DOFade(0.0f, 0.0f);
    }
    /// <summary>
    /// Fades in the paragraph with a delayed based on the index parameter.
    /// Thanks to this method, each child of the root Vertical Layout Group will fade in
    /// in the order they were created.
    /// </summary>
    /// <param name="index">Index of the children being activated.</param>
    public void Show(int index) {
        this.Text.DOFade(1.0f, 1.0f).SetDelay(index * 0.2f);
    }
    /// <summary>
    /// Makes all the text in the paragraph gray. This creates an effect similar to an image or a button being destroyed.
    /// </summary>
    public void Destroy() {
        // Only the color is tweened toward grey, so the text fades in tone but stays in the
        // layout.
        foreach(var text in GetComponentsInChildren<Text>()) {
            text.DOColor(Color.grey, 1.0f);
        }
    }

    private void OnDestroy() {
		// This kills every child Text's tweens, including an unfinished grey fade, before the
		// object goes away.
		foreach(var text in GetComponentsInChildren<Text>()) {
            text.DOKill();
        }
    }
}

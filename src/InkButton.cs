using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class representing a button containing choice paragraph printed by the InkController.
/// The class requires Component Button for input.
/// </summary>
public class InkButton : MonoBehaviour
{
    /// <summary>
    /// Reference to the the button containing this paragraph.
    /// </summary>
    [SerializeField]
    private Button button;
    /// <summary>
    /// Reference to the button's text component.
    /// </summary>
    [SerializeField]
    private Text text;
    /// <summary>
    /// Reference to the parent's canvas group. Fade in and out is achieved by accessing the alpha property.
    /// </summary>
    [SerializeField]
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Reference to the button's Component.
    /// </summary>
    public Button Button => this.button;
    /// <summary>
    /// Reference to the button's text component.
    /// </summary>
    public Text Text => this.text;

    /// <summary>
    /// The alpha is zeroed at once so that a new button stays invisible until Show starts its
    /// delayed fade.
    /// </summary>
    private void Awake() {
        this.canvasGroup.DOFade(0.0f, 0.0f);
    }
    /// <summary>
    /// Fades in the paragraph with a delayed based on the index parameter.
    /// Thanks to this method, each child of the root Vertical Layout Group will fade in
    /// in the order they were created.
    /// </summary>
    /// <param name="index">Index of the children being activated.</param>
    public void Show(int index) {
        // Each index adds 0.2 s of delay, so with index 5 the fade begins at 1.0 s and ends at 2.0
        // s; a large index means a long wait before anything shows.
        this.canvasGroup.DOFade(1.0f, 1.0f).SetDelay(index * 0.2f);
    }

    private void OnDestroy() {
        // The tween is killed so that a pending delayed fade never touches the group after the
        // button is destroyed.
        this.canvasGroup.DOKill();
    }
}

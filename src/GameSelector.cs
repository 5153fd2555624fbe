using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Třída reprezentující hlavní menu, které se zobrazuje, dokud není aktivní vyprávění, nebo, když je vyprávění
/// dokončeno. V hlavním menu je na výběr několik předvolených vyprávění.
/// </summary>
public class GameSelector : MonoBehaviour
{
    /// <summary>
    /// A reference to the ink controller.
    /// This controller displays and manages the story text.
    /// </summary>
    [SerializeField]
    private InkController inkController;
    /// <summary>
    /// A refernce to the canvas group containing the GameSelector. The object can be
    /// fade in and out by accessing the alpha field of Component CanvasGroup.
    /// This object is active when the InkController is NOT.
    /// </summary>
    [SerializeField]
    private CanvasGroup canvasGroup;
    /// <summary>
    /// A refernce to the canvas group containing the InkController. The object can be
    /// fade in and out by accessing the alpha field of Component CanvasGroup.
    /// This object is active when the GameSelector is NOT.
    /// </summary>
    [SerializeField]
    private CanvasGroup inkControllerCanvasGroup;
    /// <summary>
    /// The header of current story being played.
    /// When the game is completed, the ink controller resets, so this
    /// is why we need to store the current name.
    /// </summary>
    [SerializeField]
    private Text currentStoryHeader;

    /// <summary>
    /// A zero-duration fade sets the reader's alpha to 0 at once, so the first fade-in in
    /// Activate(false) starts from transparent rather than from the alpha the scene was saved with.
    /// </summary>
    private void Awake() {
        inkControllerCanvasGroup.DOFade(0.0f, 0.0f);
        inkController.gameObject.SetActive(false);
    }
    /// <summary>
    /// Public method for Story Selection buttons to call.
    /// Starts the InkController with the given StoryAsset.
    /// </summary>
    /// <param name="storyAsset">ScriptableObject containing the story json.</param>
    public void StartStory(StoryAsset storyAsset) {
        // The header is written here, from the asset, because the reader only holds the asset and
        // clears its views whenever a story starts.
        currentStoryHeader.text = storyAsset.StoryName;
        inkController.StartStory(storyAsset);
        // Activate(false) runs after inkController.StartStory, which has already set the reader
        // object active, so the menu fade-out and the reader fade-in always find it live.
        this.Activate(false);
    }

    /// <summary>
    /// Fades in or fades out the GameSelector, depending on the given value.
    /// </summary>
    /// <param name="value">The desired state. True to fade in, false to fade out.</param>
    public void Activate(bool value) {
        if(value) {
            // The outgoing group fades over 0.5 s and the incoming one waits 0.5 s before it
            // starts, so the two never overlap; each side is deactivated only in the OnComplete of
            // its own fade.
            this.inkControllerCanvasGroup.DOFade(0.0f, 0.5f).OnComplete(this.OnCompleteActivation);
            this.canvasGroup.gameObject.SetActive(true);
            this.canvasGroup.DOFade(1.0f, 0.5f).SetDelay(0.5f);
        } else {
            // A repeated call within the same 0.5 s starts a second tween on the same group
            // without killing the first, so both tweens run and both OnComplete callbacks fire.
            this.canvasGroup.DOFade(0.0f, 0.5f).OnComplete(this.OnCompleteDeactivation);
            this.inkControllerCanvasGroup.gameObject.SetActive(true);
            this.inkControllerCanvasGroup.DOFade(1.0f, 0.5f).SetDelay(0.5f);
        }
    }

    private void OnCompleteDeactivation() {
        this.canvasGroup.gameObject.SetActive(false);
    }

    private void OnCompleteActivation() {
        this.inkControllerCanvasGroup.gameObject.SetActive(false);
    }
}

using Ink.Runtime;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Default Ink Controller. Displays and manages the text of the story. The story is present as
/// Ink Json Compiled Asset. Please use Ink tools to compile w/e story you want.
/// </summary>
public class InkController : MonoBehaviour
{
    /// <summary>
    /// Event called when InkController.StartStory(StoryAsset) creates a new story.
    /// </summary>
    public static event Action<Story> OnCreateStory;

    /// <summary>
    /// Reference to the parent of the story parts. This is in a ScrollView where each
    /// part of the story is child of this transform.
    /// </summary>
    [SerializeField]
    private Transform content;
    /// <summary>
    /// Reference to the ScrollRect containing the story parts.
    /// </summary>
    [SerializeField]
    private ScrollRect scrollRect;

    /// <summary>
    /// This receives Activate(true) when the end-of-story button is pressed.
    /// </summary>
    [SerializeField]
    private GameSelector gameSelector;
    /// <summary>
    /// Reference to the text prefab without any effects.
    /// </summary>
    [SerializeField]
    private InkText textPrefab;
    /// <summary>
    /// Reference to the prefab of the button. This prefab also contains the script.
    /// </summary>
    [SerializeField]
    private InkButton buttonPrefab;
    /// <summary>
    /// Reference to the InkImage prefab. See the class from for all the functioanlity of this prefab.
    /// </summary>
    [SerializeField]
    private InkImage imagePrefab;
    /// <summary>
    /// A rectangle prefab to create an empty space when the player needs to pick an option.
    /// Unnecessial, but looks better.
    /// </summary>
    [SerializeField]
    private RectTransform spacePrefab;
    /// <summary>
    /// A counter representing the interaction with the game. This program has an automatic feature
    /// where the story is automatically scrolled down every time a story part is printed. If the player
    /// scrolls up, the automatic scroll is ignored for a short period of time.
    /// </summary>
    private float interactionCounter = -1.0f;
     
    /// <summary>
    /// Reference to the current Ink Story.
    /// </summary>
    private Story story;
    /// <summary>
    /// Reference to the current asset (needed to load the images correctly).
    /// </summary>
    private StoryAsset storyAsset;

    /// <summary>
    /// Main method. Each frame, the position of the story is updated based on the interactionCounter.
    /// </summary>
    private void Update() {
        // Any mouse press or touch holds off auto-scroll for 2 s after the input ends. While the
        // value is above 0 it only counts down, and auto-scroll resumes once it drops below 0.
        if(Input.GetMouseButton(0) || Input.touchCount > 0) {
            this.interactionCounter = 2.0f;
        } else if(this.interactionCounter > 0.0f) {
            this.interactionCounter -= Time.deltaTime;
        }

        if(this.interactionCounter < 0.0f) {
            // The view eases toward the bottom (0): at 60 fps each frame closes about 20% of the
            // remaining gap, which is 12 × 1/60. The step is not clamped, so if a frame is longer
            // than 1/12 s the lerp t goes past 1 and Mathf.Lerp clamps it to 1, snapping straight
            // to the bottom.
            this.scrollRect.verticalNormalizedPosition = Mathf.Lerp(this.scrollRect.verticalNormalizedPosition, 0.0f, 12.0f *Time.deltaTime); 
        }
    }
    /// <summary>
    /// Creates a new ink story from the given asset file. Afterwards clears all previous texts and prints out
    /// the next part of the story.
    /// </summary>
    /// <param name="inkJsonAsset">Ink Json Compiled .json file.</param>
    public void StartStory(StoryAsset inkJsonAsset) {
        this.storyAsset = inkJsonAsset;
        this.gameObject.SetActive(true);

        // The Story is built from the compiled JSON text. Subscribers to OnCreateStory receive it
        // before any Continue call, so they can set variables that the first passage reads.
        this.story = new Story(this.storyAsset.InkJsonAsset.text);
        OnCreateStory?.Invoke(this.story); //This event can be used to access the ink variables.
        // A full clear is needed here. Otherwise a previous story's grayed texts and images would
        // stay above the new one.
        this.RemoveChildren(true);
        this.RefreshView();
    }
    /// <summary>
    /// Refreshes the story with next part. The following logic is used:
    ///     - If there are still more parts in the current section, print the text.
    ///     - If there aren't, loads choices available for this story part.
    /// </summary>
    public void RefreshView() {
        RemoveChildren(false);
        // The index runs across images, texts and buttons alike, so the fade delays follow the
        // order of creation. It resets to 0 on every refresh, so each new batch starts fading at
        // once.
        var viewIndex = 0;
        while(this.story.canContinue) {
            var text = this.story.Continue();
            var tags = this.story.currentTags; //Tags are basically asking for an image.
            // Each tag is taken to be an image name, and those images are placed before the
            // paragraph's text.
            for(int i = 0; i < tags.Count; ++i) {
                this.CreateImageView(tags[i], viewIndex);
                ++viewIndex;
            }
            text = text.Trim();
            // Lines that are empty after trimming create no view and use no fade slot.
            if(!string.IsNullOrWhiteSpace(text)) {
                this.CreateContentView(text, viewIndex);
                ++viewIndex;
            }
        }
        // The spacer sits between the passage and the choices. It is removed again on the next
        // refresh, because it is neither an InkText nor an InkImage.
        GameObject.Instantiate(this.spacePrefab, this.content, false);
        if(this.story.currentChoices.Count > 0) { //Get the next choices.
            for(int i = 0; i < story.currentChoices.Count; i++) {
                var choice = story.currentChoices[i];
                var button = this.CreateChoiceView(choice.text.Trim(), viewIndex);
                // The lambda captures choice, which is declared inside the loop, so each button
                // keeps its own choice and not the last one.
                button.onClick.AddListener(() => OnClickChoiceButton(choice));
                ++viewIndex;
            }
        } else { //A choice button that returns back to main menu.
            var exitButton = this.CreateChoiceView("Konec příběhu.\nZpět do hlavního menu", viewIndex);
            exitButton.onClick.AddListener(() => {
                this.gameObject.SetActive(false);
                this.gameSelector.Activate(true);
            });
        }
        // Resetting to -1 turns auto-scroll back on at once, even if the player was scrolling a
        // moment ago.
        this.interactionCounter = -1.0f; //Each frame, the Update is called, and the story will automatically scroll down.
    }

    private void OnClickChoiceButton(Choice choice) {
        // ChooseChoiceIndex must come before RefreshView, because canContinue only becomes true
        // after a choice has been made.
        this.story.ChooseChoiceIndex(choice.index);
        RefreshView();
    }
    /// <summary>
    /// Creates an instance of the text prefab containing the given story part.
    /// </summary>
    /// <param name="text">Text of the story part to be displayed.</param>
    /// <param name="index">Index (needed for fade in effect).</param>
    private void CreateContentView(string text, int index) {
        var storyText = GameObject.Instantiate(this.textPrefab, this.content, false);
        storyText.Text.text = text;
        storyText.Show(index);
    }
    /// <summary>
    /// Inserts a button to be displayed to the player.
    /// </summary>
    /// <param name="text">Text of the Button option, that will be displayed.</param>
    /// <param name="index">Index (needed for fade in effect).</param>
    private Button CreateChoiceView(string text, int index) {
        var choice = GameObject.Instantiate(this.buttonPrefab, this.content, false);
        choice.Text.text = text;
        choice.Show(index);
        // Assumes the button prefab carries a HorizontalLayoutGroup on its root; GetComponent
        // returns null otherwise and this line throws.
        choice.GetComponent<HorizontalLayoutGroup>().childForceExpandHeight = false; //Sets the height of the story part, so it does not fill up the screen.

        return choice.Button;
    }
    /// <summary>
    /// Inserts an image to be displayed to the player. The image is loaded from this story's folder,
    /// located at Assets/Resources/{StoryAssetName}. This should ensure
    /// compatibility even in the build version, when Asset files are disregarded by the compiler.
    /// </summary>
    /// <param name="imageName">Name of the image loaded into this layout.</param>
    /// <param name="index">Index (needed for fade in effect).</param>
    private void CreateImageView(string imageName, int index) {
        var image = GameObject.Instantiate(this.imagePrefab, this.content, false);
        // The folder is the asset's object name (name), not StoryName, so the Resources subfolder
        // must match the asset's file name.
        image.SetImage(imageName, this.storyAsset.name);
        image.Show(index);
    }
    /// <summary>
    /// Removes all children from the content RectTransform.
    /// If the Bool parameter is set to false, a different approach is used to remove children.
    /// Texts are kept as a history and turned gray, images are kept,
    /// and all other children (buttons, spaces) are destroyed.
    /// </summary>
    /// <param name="all">Remove all children? This overwrites the progress + ScrollView's content is not updated.</param>
    private void RemoveChildren(bool all) {
        // The loop runs backwards so that children destroyed during the loop do not shift the
        // indices still to be visited.
        for(int i = this.content.childCount - 1; i >= 0; --i) {
            if(all) { //If this is set to true, a game has ended or user has exited.
                GameObject.Destroy(this.content.GetChild(i).gameObject);
            } else { //Else, we want to keep the progress.
                var text = this.content.GetChild(i).GetComponent<InkText>();
                if(text != null) { //Text is kept, but it is grayed out.
                    // This calls InkText.Destroy, which only grays the text; the object stays as
                    // history.
                    text.Destroy();
                } else if(this.content.GetChild(i).GetComponent<InkImage>() == null) { //Images are kept, other paragraphs are destroyed.
                    GameObject.Destroy(this.content.GetChild(i).gameObject);
                }
            }
        }
    }
}

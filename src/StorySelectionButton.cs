using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class representing a story selection button in the GameSelector. The script is designed to be placed
/// in a parent, which has a requirement for Horizontal Layout Group Component.
/// </summary>
public class StorySelectionButton : MonoBehaviour
{
    /// <summary>
    /// Reference to the button Component.
    /// </summary>
    [SerializeField]
    private Button button;
    /// <summary>
    /// Reference to the ScriptableObject. Sets the fields of other components accordingly.
    /// </summary>
    [SerializeField]
    private StoryAsset storyAsset;
    /// <summary>
    /// Reference to the text component displaying the storyAsset.StoryName field.
    /// </summary>
    [SerializeField]
    private Text storyName;
    /// <summary>
    /// Reference to the text component displaying the storyAsset.Authors field.
    /// </summary>
    [SerializeField]
    private Text authors;
    /// <summary>
    /// Reference to the image component displaying the storyAsset.Image field.
    /// </summary>
    [SerializeField]
    private Image image;
    /// <summary>
    /// On Awake the button checks for the give placeholder values and sets the components accordingly. Onclick,
    /// is also added to the button.
    /// </summary>
    private void Awake() {
        // The serialized storyAsset must be set, or these lines throw in Awake.
        this.storyName.text = this.storyAsset.StoryName;
        this.authors.text   = this.storyAsset.Authors;
        this.image.sprite   = this.storyAsset.Image;
        // The listener is added in Awake, which runs once per object, so it is not added twice.
        this.button.onClick.AddListener(this.OnClick);
    }
    
    /// <summary>
    /// As I do not like to use Singleton Pattern (much), I use GetComponentInParent. This requires
    /// the script to be used in a specific hierarchy (see class comments).
    /// </summary>
    private void OnClick() {
        // The lookup walks up from this button and uses the first GameSelector it finds. If there
        // is none above it, the call throws a NullReferenceException.
        this.GetComponentInParent<GameSelector>().StartStory(this.storyAsset);
    }
}

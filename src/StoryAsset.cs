using UnityEngine;

/// <summary>
/// ScriptableObject represeting an Ink Story. By default, these asset files are found in Assets/Data/{Ink or Special}/{StoryName}.
/// </summary>
[CreateAssetMenu(menuName = "Data/Ink/Story Asset")]
public class StoryAsset : ScriptableObject
{
    /// <summary>
    /// Displayed name.
    /// </summary>
    [SerializeField]
    private string storyName;
    /// <summary>
    /// Displayed author.
    /// </summary>
    [SerializeField]
    private string authors;
    /// <summary>
    /// Displayed image at the main menu. Not used in the actual game.
    /// </summary>
    [SerializeField]
    private Sprite image;
    /// <summary>
    /// Ink Json Asset asset that is compiled into the game.
    /// </summary>
    [SerializeField]
    private TextAsset inkJsonAsset;
    /// <summary>
    /// Displayed name public accessor.
    /// </summary>
    public string StoryName => storyName;
    /// <summary>
    /// Displayed author public accessor.
    /// </summary>
    public string Authors => authors;
    /// <summary>
    /// Reference to the image public accessor.
    /// </summary>
    public Sprite Image => image;
    /// <summary>
    /// Reference to the json asset public accessor.
    /// </summary>
    public TextAsset InkJsonAsset => inkJsonAsset;
}

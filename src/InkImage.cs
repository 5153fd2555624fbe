using DG.Tweening;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Class representing an image printed by the InkController. requires Component Image.
/// </summary>
public class InkImage : MonoBehaviour
{
    /// <summary>
    /// Reference to the image component on this object.
    /// </summary>
    [SerializeField]
    private Image image;
    /// <summary>
    /// Reference to the attached Component RectTransform.
    /// </summary>
    private RectTransform rectTransform;
    /// <summary>
    /// Reference to the attached Component Image.
    /// </summary>
    public Image Image => this.image;
    private void Awake() {
        this.rectTransform = this.GetComponent<RectTransform>();
        // The Image alpha starts at 0 so that the picture appears only through Show.
        this.Image.DOFade(0.0f, 0.0f);
    }
    /// <summary>
    /// Loads an image from a folder with the given name.
    /// </summary>
    /// <param name="imageName">Name of the image asset, located at Assets/Resources/{folder}/{imageName}. This parameter cannot lead to another folder.</param>
    /// <param name="folder">Name of the folder. Together with the parameter imageName, the variable is used to construct new path: Path.Combine(folder, imageName).</param>
    public void SetImage(string imageName, string folder) {
        // Resources.Load returns null when nothing is found at the path, and the Image then has no
        // sprite. The path is built with Path.Combine and has no file extension.
        this.image.sprite = Resources.Load<Sprite>(Path.Combine(folder, imageName)); //Loads the sprite from Resources file. By default, all player resources (even if not used) is stored here.
    }
    /// <summary>
    /// Fades in an image with a delay.
    /// </summary>
    /// <param name="index">Index of the children being activated.</param>
    public void Show(int index) {
        // The fade uses the same 0.2 s per index stagger as texts and buttons, so the fades stay
        // in creation order.
        this.Image.DOFade(1.0f, 1.0f).SetDelay(index * 0.2f);
    }

    private void OnDestroy() {
        // Pending fades are killed so that none runs against a destroyed Image.
        this.Image.DOKill();
    }
}

using UnityEngine;

/// <summary>
/// Quick and dirty way to exit the game when the player presses Escape.
/// </summary>
public class QuitGameOnKeypress : MonoBehaviour
{
    /// <summary>
    /// Key to exit the game on's.
    /// </summary>
    public KeyCode key = KeyCode.Escape;
    private void Update() {
        // Application.Quit has no effect in the Editor, so this key only works in a build.
        if (Input.GetKeyDown(this.key)) {
            Application.Quit();
        }
    }
}

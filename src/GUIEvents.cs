using UnityEngine;

/// <summary>
/// The main menu's events.
/// </summary>
public class GUIEvents : MonoBehaviour
{
    public GAui menuButton;

    public void AnimateButton()
    {
        menuButton.MoveIn();
    }
}

/*
 * Flips the shared GameManager._controlsTextVisible flag and tells GameManager._playerHandler1 to
 * show the controls text if it was hidden, or hide it otherwise.
 */
using UnityEngine;

public class HideControlsText : MonoBehaviour 
{
    public void ToggleControlsText()
    {
        if (!GameManager._controlsTextVisible)
        {
            GameManager._playerHandler1.UpdateControlsText(true);
        }
        else
        {
            GameManager._playerHandler1.UpdateControlsText(false);
        }
        GameManager._controlsTextVisible = !GameManager._controlsTextVisible;
    }
}

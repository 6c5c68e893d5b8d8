using UnityEngine;

/// <summary>
/// Settings of the map scrolling by screen border and keys (see ScreenBorderCameraMovement)
/// </summary>
public class MapScroller : MonoBehaviour
{
    public InputManager inputManager;
    public float scrollDistance; // distance in pixels from the screen border where the map starts to scroll
    public float scrollSpeed;
    /// <summary>
    /// Limits of the map scrolling on the X and Z axes; nothing here checks that each minimum is
    /// below its maximum.
    /// </summary>
    public float MIN_X;
    public float MAX_X;
    public float MIN_Z;
    public float MAX_Z;

    /// <summary>
    /// The map can only scroll while it can get input (no panel, conversation or text field is on)
    /// </summary>
    public bool CanMove()
    {
        return inputManager.CanGetInput();
    }
}

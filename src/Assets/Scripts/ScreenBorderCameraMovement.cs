/*
 * Pans the map camera on each physics step when the mouse sits near a screen edge or a WASD or
 * arrow key is held. It moves only while the MapScroller allows it and the notepad text is not
 * focused, so typing in the notepad does not move the map. The four directions are tested
 * separately, so two of them can combine into a diagonal pan in one step.
 */
using UnityEngine;
using TMPro;

public class ScreenBorderCameraMovement : MonoBehaviour
{
    public MapScroller mapScroller;
    public NotepadPanel notepadPanel;

    void FixedUpdate()
    {
        if (mapScroller.CanMove() && !notepadPanel.isNotepadTextFocused)
        {
            float screenBorderCameraDistanceX = Input.mousePosition.x;
            float screenBorderCameraDistanceY = Input.mousePosition.y;

            // Translate moves along the object's local axes: left and right use local forward, and
            // up and down use local right. Speed is per second, and in FixedUpdate Time.deltaTime
            // is the fixed step, so a scrollSpeed of 10 with a 0.02 step moves 0.2 units.
            if (screenBorderCameraDistanceX < mapScroller.scrollDistance || Input.GetKey("a") || Input.GetKey(KeyCode.LeftArrow))
            {
                this.transform.Translate(Vector3.forward * mapScroller.scrollSpeed * Time.deltaTime);
                // World x and z are clamped to the scroller's bounds after every move; y is left
                // unchanged.
                this.transform.position = new Vector3
                (
                    Mathf.Clamp(this.transform.position.x, mapScroller.MIN_X, mapScroller.MAX_X),
                    this.transform.position.y,
                    Mathf.Clamp(this.transform.position.z, mapScroller.MIN_Z, mapScroller.MAX_Z)
                );
            }

            // The edge zone is scrollDistance pixels wide. With a 1920-pixel screen and a distance
            // of 20, a mouse x of 1900 or more pans this way.
            if (screenBorderCameraDistanceX >= Screen.width - mapScroller.scrollDistance || Input.GetKey("d") || Input.GetKey(KeyCode.RightArrow))
            {
                this.transform.Translate(Vector3.forward * -mapScroller.scrollSpeed * Time.deltaTime);
                this.transform.position = new Vector3
                (
                    Mathf.Clamp(this.transform.position.x, mapScroller.MIN_X, mapScroller.MAX_X),
                    this.transform.position.y,
                    Mathf.Clamp(this.transform.position.z, mapScroller.MIN_Z, mapScroller.MAX_Z)
                );
            }

            if (screenBorderCameraDistanceY >= Screen.height - mapScroller.scrollDistance || Input.GetKey("w") || Input.GetKey(KeyCode.UpArrow))
            {
                this.transform.Translate(Vector3.right * mapScroller.scrollSpeed * Time.deltaTime);
                this.transform.position = new Vector3
                (
                    Mathf.Clamp(this.transform.position.x, mapScroller.MIN_X, mapScroller.MAX_X),
                    this.transform.position.y,
                    Mathf.Clamp(this.transform.position.z, mapScroller.MIN_Z, mapScroller.MAX_Z)
                );
            }

            if (screenBorderCameraDistanceY < mapScroller.scrollDistance || Input.GetKey("s") || Input.GetKey(KeyCode.DownArrow))
            {
                this.transform.Translate(Vector3.right * -mapScroller.scrollSpeed * Time.deltaTime);
                this.transform.position = new Vector3
                (
                    Mathf.Clamp(this.transform.position.x, mapScroller.MIN_X, mapScroller.MAX_X),
                    this.transform.position.y,
                    Mathf.Clamp(this.transform.position.z, mapScroller.MIN_Z, mapScroller.MAX_Z)
                );
            }
        }
    }
}

/*
 * Destroys every GameObject tagged Popup, looking them up again on each click.
 */
using UnityEngine;

public class DestroyPopup : MonoBehaviour
{
    private GameObject[] gameObjects;

    public void OnClick()
    {
        gameObjects = GameObject.FindGameObjectsWithTag("Popup");

        for (int i = 0; i < gameObjects.Length; i++) 
        {
            Destroy(gameObjects[i]);
        }
    }
}

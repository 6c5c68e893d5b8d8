/*
 * Each LateUpdate places this object at the screen point of its city raised by offsetY; with no
 * city set it stays put.
 */
using UnityEngine;

public class TemplateConstruction : MonoBehaviour
{
    public GameObject city;
    public float offsetY;
    public Camera mainCamera;

    private void LateUpdate()
    {
        if (city != null)
        {
            transform.position = mainCamera.WorldToScreenPoint(new Vector3(city.transform.position.x, city.transform.position.y + offsetY, city.transform.position.z));
        }
    }
}

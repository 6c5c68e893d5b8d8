/*
 * Copies the map scroller's world position onto this object on every physics step.
 */
using UnityEngine;

public class AxisHelper : MonoBehaviour
{
    public Transform mapScroller;
    void FixedUpdate()
    {
        transform.position = new Vector3(mapScroller.transform.position.x, mapScroller.transform.position.y, mapScroller.transform.position.z);
    }
}

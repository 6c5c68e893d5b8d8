using UnityEngine;

/// <summary>
/// Moves the map camera: pans it onto a token or a location and zooms it in on a token or out to the map
/// </summary>
public class CameraController : MonoBehaviour
{
    public float zoom; // current zoom, the height of the camera above the map
    public float tokenZoomMin; // zoom when the camera is focused on a token
    public float zoomMin; // closest zoom the player can reach with the mouse wheel
    public float zoomMax; // zoom of the whole map
    public float zoomSpeed;
    public float moveSpeed;
    public bool enableZoom = true; // check if the player can zoom with the mouse wheel
    public bool isCameraOnTarget = false; // true once the camera has reached the locked token or location
    private GameObject target;
    private float targetZoom;

    void Start()
    {
        targetZoom = zoom;
    }

    void Update()
    {
        if (enableZoom)
        {
            // Scrolling forward lowers the target, bringing the camera closer, within
            // zoomMin..zoomMax. With zoomSpeed 50, a 0.1 scroll from 20 targets 15.
            targetZoom = Mathf.Clamp(targetZoom - Input.GetAxis("Mouse ScrollWheel") * zoomSpeed, zoomMin, zoomMax);
        }
        zoom = Mathf.MoveTowards(zoom, targetZoom, zoomSpeed * Time.deltaTime);

        float x = transform.position.x;
        float z = transform.position.z;
        // A destroyed target compares equal to null in Unity, which ends the pan.
        if (target != null)
        {
            x = Mathf.MoveTowards(x, target.transform.position.x, moveSpeed * Time.deltaTime);
            z = Mathf.MoveTowards(z, target.transform.position.z, moveSpeed * Time.deltaTime);
            // Exact comparison works because MoveTowards returns the target value once it is
            // within one step.
            if (x == target.transform.position.x && z == target.transform.position.z)
            {
                // the camera is on the target, the player can move it again
                isCameraOnTarget = true;
                target = null;
            }
        }
        transform.position = new Vector3(x, zoom, z);
    }

    /// <summary>
    /// Zooms in on the token the camera is locked on
    /// </summary>
    public void ZoomIn()
    {
        // tokenZoomMin is not clamped here, but while enableZoom is true the next Update clamps
        // the target back into zoomMin..zoomMax.
        targetZoom = tokenZoomMin;
    }

    /// <summary>
    /// Zooms back out to the whole map
    /// </summary>
    public void ZoomOut()
    {
        targetZoom = zoomMax;
    }

    /// <summary>
    /// Moves the camera onto the token whose hub panel opens; isCameraOnTarget turns true when it gets there
    /// </summary>
    public void HubCameraLock(GameObject token)
    {
        target = token;
        isCameraOnTarget = false;
    }

    /// <summary>
    /// Moves the camera onto a location of the map (codex "Go to location")
    /// </summary>
    public void LockCamera(GameObject location)
    {
        target = location;
        isCameraOnTarget = false;
    }
}

using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Camera mainCamera;

    // Start is called before the first frame update
    private void Start()
    {
        mainCamera = Camera.main;
    }
    private void LateUpdate()
    {
        // Faces the camera's full rotation, not its position, so every sprite stays parallel to
        // the view plane.
        transform.LookAt(transform.position + mainCamera.transform.rotation * Vector3.forward,
            mainCamera.transform.rotation * Vector3.up);
    }
}

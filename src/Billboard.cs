using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Camera mainMamera;

    // Start is called before the first frame update
    private void Start()
    {
        mainMamera = Camera.main;
    }
    private void LateUpdate()
    {
        // Faces the camera's full rotation, not its position, so every sprite stays parallel to
        // the view plane.
        transform.LookAt(transform.position + mainMamera.transform.rotation * Vector3.forward,
            mainMamera.transform.rotation * Vector3.up);
    }
}

/*
 * Rotates the object every frame so it faces the same way as the main camera. The camera's
 * transform is cached once in a static field shared by all instances.
 */
using UnityEngine;

public class FaceToCameraRotator : MonoBehaviour
{
    private Transform cachedTransform;
    private static Transform CameraTransform;
    
    private void Start()
    {
        if (CameraTransform == null)
        {
            CameraTransform = Camera.main.transform;
        }
        cachedTransform = transform;
        turnToCamera();
    }
    
    private void Update()
    {
        turnToCamera();
    }

    private void turnToCamera()
    {
        // Looking at a point one camera-forward step ahead copies the camera's rotation, rather
        // than pointing the object at the camera's position.
        cachedTransform.LookAt( cachedTransform.position + CameraTransform.rotation * Vector3.forward,
            CameraTransform.rotation * Vector3.up);
    }
}

/*
 * Turns this object to the main camera's current rotation when it is enabled and again on every
 * frame, and falls back to the identity rotation when no camera transform is available.
 */
using UnityEngine;

public class RotateToTheCamera : MonoBehaviour
{
    private Transform cameraTransform;

    /// <summary>
    /// Fetches Camera.main again whenever the cached transform is null or destroyed, so a replaced
    /// camera is picked up.
    /// </summary>
    Transform m_CameraTransform
    {
        get
        {
            if (!cameraTransform)
            {
                cameraTransform = Camera.main.transform;
            }
            return cameraTransform;
        }
        set { cameraTransform = value; }
    }

    void Start()
    {
        m_CameraTransform = Camera.main.transform;
    }

    void OnEnable()
    {
        transform.rotation = m_CameraTransform ? m_CameraTransform.rotation : Quaternion.identity;
    }

    void Update()
    {
        transform.rotation = m_CameraTransform ? m_CameraTransform.rotation : Quaternion.identity;
    }
}

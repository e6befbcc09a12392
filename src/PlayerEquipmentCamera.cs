/*
 * Enables the parent's directional light only between this camera's cull and render, so the light
 * affects this camera's Player and PlayerOverview layers alone.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PlayerEquipmentCamera : MonoBehaviour {
    
    Camera m_camera;
    Light m_directionalLightReference;
    void Awake () {
        m_camera = GetComponent<Camera>();
        // The light is searched for under the parent; if none is found, the component logs an
        // error and disables itself.
        m_directionalLightReference = transform.parent.GetComponentInChildren<Light>();
        if(m_directionalLightReference == null)
        {
            Debug.LogError("Directional light not found, add direction light to "+transform.parent.gameObject.name +" object");
            enabled = false;
        }
	}

    void OnValidate()
    {
        var cameraInstance = GetComponent<Camera>();
        cameraInstance.clearFlags = CameraClearFlags.Skybox;
        // Forces a skybox clear and a culling mask made of only the Player and PlayerOverview
        // layers.
        cameraInstance.cullingMask = (1<<LayerMask.NameToLayer("Player")) | (1<<LayerMask.NameToLayer("PlayerOverview"));
    }

    void OnEnable()
    {
        m_directionalLightReference.enabled = false;
    }

    void OnPreCull()
    {
        m_directionalLightReference.enabled = true;
    }

    void OnPostRender()
    {
        m_directionalLightReference.enabled = false;
    }

}

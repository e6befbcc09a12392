/*
 * Controls the 3D character preview used by the equipment window. Awake adds a
 * PlayerEquipmentCamera to the preview's child camera, and the EquipmentWindow setter subscribes
 * OverviewOn and OverviewOff to the window's opened and closed events, which show and hide the
 * preview object. OnDestroy removes those subscriptions.
 */
using UnityEngine;


public class PlayerOverviewController : MonoBehaviour {

	public GameObject playerOverviewObject;

	private EquipmentWindow equipmentWindow;
        
    public EquipmentWindow EquipmentWindow
    {
		// Write-only; each assignment adds both handlers to the given window.
		set
        {
			equipmentWindow = value;
            equipmentWindow.EquipmentWindowOpened += OverviewOn;
            equipmentWindow.EquipmentWindowClosed += OverviewOff;
		}
    }
    
	void Awake()
    {
		// If the preview object or a camera under it is missing, an error is logged and no camera
		// component is added.
		if (playerOverviewObject == null)
        {
			Debug.LogError("playerOverviewObject reference in Null");
            return;
		}

        Camera playerOverviewCamera = playerOverviewObject.GetComponentInChildren<Camera>();
        if (playerOverviewCamera == null)
        {
			Debug.LogError("Camera not fount in " + playerOverviewObject.name);
            return;
		}

        playerOverviewCamera.gameObject.AddComponent<PlayerEquipmentCamera>();
	}
	
    public void OverviewOn()
    {
		playerOverviewObject.SetActive(true);
	}

    public void OverviewOff()
    {
		playerOverviewObject.SetActive(false);
	}

    void OnDestroy()
    {
        if (equipmentWindow != null)
        {
			equipmentWindow.EquipmentWindowOpened -= OverviewOn;
			equipmentWindow.EquipmentWindowClosed -= OverviewOff;
        }
    }
}

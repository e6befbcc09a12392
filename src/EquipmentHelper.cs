/*
 * Holds serialized arm and palm object references, exposes both palms read-only, and can remove
 * just this component.
 */
using UnityEngine;

public class EquipmentHelper : MonoBehaviour {
    [SerializeField] private GameObject arm1;
    [SerializeField] private GameObject arm2;
    [SerializeField] private GameObject palm1;
    [SerializeField] private GameObject palm2;

    public GameObject Palm1 {
        get { return palm1; }
    }

    public GameObject Palm2 {
        get { return palm2; }
    }

    public void DestroyHelper() {
        // Removes only this component; the GameObject and its arm and palm objects stay in place.
        Destroy(this);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger zone that passes objects with the listed tags to the parent turret as targets.
/// </summary>
class TurretDetection : MonoBehaviour {

    public List<string> tags;

    private SideQuest1.Turret turret;

    void Start() {
        turret = GetComponentInParent<SideQuest1.Turret>();
    }

    // Method that is called when entering the collider
    void OnTriggerEnter(Collider other) {
        // A tag change while an object is inside can stop its exit from being reported, so it
        // would stay a target.
        if (tags.Contains(other.tag)) {
            turret.AddTarget(other.gameObject);
        }
    }

    // Method that is called when exiting the collider
    void OnTriggerExit(Collider other) {
        if (tags.Contains(other.tag)) {
            turret.RemoveTarget(other.gameObject);
        }
    }

}

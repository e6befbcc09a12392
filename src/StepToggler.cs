/*
 * Trigger zone that sets the StepType of the FootSteps on entering colliders and keeps a list of
 * colliders inside. When triggerExit is on, it resets the type to Snow on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class StepToggler : MonoBehaviour {

	public StepType type;
	public List<Collider> TriggerList;

    public bool triggerExit = true;

	private void OnTriggerEnter(Collider other) {
		// The Contains check keeps each collider in the list once.
		if (!TriggerList.Contains(other)) TriggerList.Add(other);
		var f = other.GetComponentInChildren<FootSteps>();
		if (f != null) f.type = type;
	}

	private void OnTriggerExit(Collider other) {
        if (!triggerExit)
            return;
		var f = other.GetComponentInChildren<FootSteps>();
		if (f != null) f.type = StepType.Snow;
		if (TriggerList.Contains(other)) TriggerList.Remove(other);
	}

}

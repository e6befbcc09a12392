/*
 * Holds one child ParticleSystem per StepForm, found by child name, as a static instance. Emit
 * emits a single particle from the matching system 0.1 units above the foot. EmitWater instead
 * clones the Water system 0.8 units up and activates the copy. Both do nothing while no instance
 * exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StepParticles : MonoBehaviour {

	private static StepParticles instance;
	/// <summary>
	/// One shared set of emit parameters, whose position and rotation each call overwrites.
	/// </summary>
	static ParticleSystem.EmitParams param;

	Dictionary<StepForm, ParticleSystem> steps;

	void Awake() {
		steps = new Dictionary<StepForm, ParticleSystem>();
		foreach (StepForm form in Enum.GetValues(typeof(StepForm))) {
			steps.Add(form, transform.Find(form.ToString()).GetComponent<ParticleSystem>());
		}
		instance = this;
	}

	static public void Emit(StepForm form, Vector3 position, float rotation) {
		if (instance == null) return;
		param.position = position + Vector3.up * 0.1f;
		// Rotation is 90 degrees about X, with the foot's yaw about Y.
		param.rotation3D = new Vector3(90, rotation);
		instance.steps[form].Emit(param, 1);
	}

	static public void EmitWater(Vector3 position, float rotation) {
		if (instance == null) return;
		param.position = position + Vector3.up * 0.8f;
		param.rotation3D = new Vector3(90, rotation);
		// The copy takes the template's rotation, not the yaw stored in param.
		var p = Instantiate(instance.steps[StepForm.Water], param.position, instance.steps[StepForm.Water].transform.rotation);
		p.gameObject.SetActive(true);
	}
	
}

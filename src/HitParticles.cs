/*
 * Holds one child ParticleSystem per HitType, found by child name, as a static instance. Emit
 * moves that system to the given position and plays it, and does nothing while no instance exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HitParticles : MonoBehaviour {

	private static HitParticles instance;

	Dictionary<HitType, ParticleSystem> hits;
	List<string> types;

	void Awake() {
		types = new List<string>();
		hits = new Dictionary<HitType, ParticleSystem>();
		foreach (HitType type in Enum.GetValues(typeof(HitType))) {
			types.Add(type.ToString());
			// Each HitType needs a child named exactly like it, or Find returns null and
			// GetComponent throws.
			hits.Add(type, transform.Find(type.ToString()).GetComponent<ParticleSystem>());
		}
		instance = this;
	}

	static private void Emit(HitType type, Vector3 position) {
		if (instance == null) return;
		var p = instance.hits[type];
		p.transform.position = position;
		p.Play();
	}

	static public void Emit(string type, Vector3 position) {
		if (instance == null) return;
		// Unknown names fall back to Default.
		if (!instance.types.Contains(type)) {
			type = HitType.Default.ToString();
		}
		Emit((HitType)Enum.Parse(typeof(HitType), type), position);
	}

}

/*
 * Destroys the projectile object on its first collision or trigger contact; both physics callbacks
 * share one guarded handler.
 */
using UnityEngine;

public class AmmoFlight : MonoBehaviour {
	private bool touched = false; // prevent multiple destroying

	public void OnCollisionEnter(Collision collision) {
		touch(collision.transform);
	}
	public void OnTriggerEnter(Collider other) {
		touch(other.transform);
	}
	void touch(Transform tr) {
		if (touched) return;
		touched = true;

		Destroy(gameObject);
	}
}

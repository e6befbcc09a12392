/*
 * Swaps a building's roof between opaque and fading versions as the local player enters or leaves
 * this trigger. Entering activates the fade roofs and lowers their alpha to zero. Leaving raises
 * the alpha back to one, then restores the opaque roofs and hides the fade ones. Each trigger
 * stops this component's running fade and every coroutine on the sibling components before it
 * starts a new fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoofFade : MonoBehaviour {

	public RoofFade[] siblings;

	public GameObject[] opaqueRoofs;
	public GameObject[] fadeRoofs;

	private List<Renderer> fadeRoofRenderers;

	public bool triggerEnter = true;
	public bool triggerExit = true;

	private void Start () {
		fadeRoofRenderers = new List<Renderer>();
		foreach(var fro in fadeRoofs) {
			fadeRoofRenderers.Add (fro.GetComponent<Renderer>());
		}

		// Started by name so that StopCoroutine("Fade") can halt it, since that call only stops
		// coroutines started by name. The first fade toward 1 ends by showing the opaque roofs.
		StartCoroutine("Fade", 1f);
	}

	void OnTriggerEnter (Collider other) {
		if(!triggerEnter) return;
		// Only the local Player counts; any other collider, or a Player whose isLocal is false,
		// changes nothing.
		var p = other.GetComponent<Player>();
		if(p == null || !p.isLocal) return;

		StopCoroutine("Fade");
		foreach(var sbl in siblings) {
			sbl.StopAllCoroutines();
		}

		StartCoroutine("Fade", 0f);
	}

	void OnTriggerExit (Collider other) {
		if(!triggerExit) return;
		var p = other.GetComponent<Player>();
		if(p == null || !p.isLocal) return;

		StopCoroutine("Fade");
		foreach(var sbl in siblings) {
			sbl.StopAllCoroutines();
		}

		StartCoroutine("Fade", 1f);
	}

	IEnumerator Fade (float target) {
		if(target == 0f) SwitchRoof(true);

		foreach (var rend in fadeRoofRenderers) {
			// Renderers fade one after another. On each pass every material's alpha moves by
			// deltaTime × 2, so going from 1 to 0 with a deltaTime of 0.02 takes 25 passes. Only
			// the last material's alpha decides when the loop ends.
			while(rend.materials[rend.materials.Length-1].color.a != target) {
				foreach (var mat in rend.materials) {
					var c = mat.color;
					c.a = Mathf.MoveTowards(c.a, target, Time.deltaTime * 2f);
					mat.color = c;
				}
				yield return YieldContainer.FixedUpdate;
			}
		}

		if(target == 1f) SwitchRoof(false);
	}

	void SwitchRoof (bool flag) {
		if(flag) {
			foreach(var aor in opaqueRoofs) {
				aor.SetActive(false);
			}
			foreach(var afr in fadeRoofs) {
				afr.SetActive(true);
			}
		} else {
			foreach(var aor in opaqueRoofs) {
				aor.SetActive(true);
			}
			foreach(var afr in fadeRoofs) {
				afr.SetActive(false);
			}
		}

	}
}

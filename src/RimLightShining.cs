/*
 * Gives a renderer a pulsing rim glow. Start puts every material on the rim-light shader with a
 * black rim. Play redoes that setup, fades the rim color toward the target and pulses the rim
 * power. Stop sets the rim back to black and ends both coroutines.
 */
using System.Collections;
using UnityEngine;

public class RimLightShining : MonoBehaviour {
	private Shader rimLight;
	private float frequency;
	private Renderer rend;
	private Material[] mats;
	public Color color = new Color(231 / 255f, 166 / 255f, 63 / 255f, 0);

	private void Start() {
		rimLight = Resources.Load<Shader>("Shader/RimLightShader");
		rend = GetComponent<Renderer>();
		mats = rend.materials;

		for (var i = 0; i < rend.materials.Length; i++) {
			rend.materials[i].shader = rimLight;
			rend.materials[i].SetColor("_RimColor", Color.black);
			// Render queue 2000 is the standard geometry queue.
			rend.materials[i].renderQueue = 2000;
		}
		foreach (var m in mats)
			m.SetFloat("_RimPower", 10f);

		frequency = Mathf.PI / Random.Range(2.5f, 3.5f);
	}

	private IEnumerator Shining() {
		while (true) {
			foreach (var m in mats) {
				// PingPong runs 0 to 1 and back over two seconds, so the power swings between -1
				// and 10, e.g. 4.5 at half a second.
				var value = Mathf.PingPong(Time.time, 1);
				var newPower = Mathf.Lerp(-1, 10, value);
				m.SetFloat("_RimPower", newPower);
			}
			yield return YieldContainer.FixedUpdate;
		}
	}

	public void Play() {
		Start();
		StartCoroutine(ColorLerping());
		StartCoroutine(Shining());
	}

	private IEnumerator ColorLerping() {
		var time = 0f;
		while (rend.materials[0].GetColor("_RimColor") != color) {
			time += Time.deltaTime;
			if (time > 1f)
				time = 1f;

			for (var i = 0; i < rend.materials.Length; i++)
				rend.materials[i].SetColor("_RimColor", Color.Lerp(rend.materials[0].GetColor("_RimColor"), color, time));
			if (time >= 1f)
				break;
			yield return YieldContainer.FixedUpdate;
		}
	}

	public void Stop() {
		if (gameObject == null)
			return;
		
		if(rend == null || rend.materials != null)
			Start();

		for (var i = 0; i < rend.materials.Length; i++) {
			// Materials without a rim color property are left untouched.
			if (rend.materials[i].HasProperty("_RimColor"))
				rend.materials[i].SetColor("_RimColor", Color.black);
		}

		StopAllCoroutines();
	}
}

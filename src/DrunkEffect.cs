/*
 * Full-screen distortion effect: each rendered frame passes through the material with the current
 * _Distortion. Enabling schedules a ramp at 10 seconds and a reset and switch-off at 20.
 */
using UnityEngine;

public class DrunkEffect : MonoBehaviour
{
	public Material mat;
	bool start = false;
	float value = 300;

	void OnEnable()
	{
		Invoke("TurnOff", 20f);
		Invoke("FadeOut", 10f);
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		mat.SetFloat("_Distortion", value);

		// Rising 70 per second from 300 reaches the 1000 cap after about 10 seconds.
		if (start && value < 1000)
			value += Time.deltaTime * 70;

		Graphics.Blit(src, dest, mat);
	}

	void FadeOut()
	{
		start = true;
	}

	void TurnOff()
	{
		value = 300;
		start = false;
		this.enabled = false;
	}
}

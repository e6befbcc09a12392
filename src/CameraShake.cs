/*
 * Jitters this object's local rotation by writing small random values into the quaternion's y and
 * z parts, either without end (Play until Stop) or for a set time (Enable). Disable restores the
 * rotation saved by the most recent Enable.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
	Quaternion oldPosition;

	[System.NonSerialized]
	float shakePower;

	bool angularShaking = true;

	void Update()
	{
	}

	void LinearShaking()
	{
		// Each component is at most power/100; e.g. power 2 keeps y and z within 0.02.
		Vector2 val = UnityEngine.Random.insideUnitCircle / 100 * shakePower;
		var q = transform.localRotation;
		q.y = val.y;
		q.z = val.x;
		transform.localRotation = q;
	}

	public void Play(float power)
	{
		shakePower = power;
		StartCoroutine(LinearShakingLoop());
	}

	public void Stop()
	{
		StopAllCoroutines();
	}

	IEnumerator LinearShakingLoop()
	{
		while (true)
		{
			LinearShaking();
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator LinearShaking(float duration)
	{
		float time = 0f;
		while(time < duration)
		{
			LinearShaking();
			yield return new WaitForEndOfFrame();
			// Time advances after the wait, so the first shake is applied before any time is
			// counted.
			time += Time.deltaTime;
		}
		yield return new WaitForEndOfFrame();
	}

	public void Enable(float power, float duration)
	{
		shakePower = power;
		oldPosition = transform.localRotation;
		StartCoroutine(LinearShaking(duration));
	}

	public void Disable()
	{
		transform.localRotation = oldPosition;
	}
}

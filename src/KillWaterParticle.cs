/*
 * Destroys this game object three seconds after each time it is enabled.
 */
using UnityEngine;

public class KillWaterParticle : MonoBehaviour
{
	private void OnEnable()
	{
		Object.Destroy(gameObject, 3f);
	}
}

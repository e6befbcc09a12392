/*
 * Finds the nearest EffectSettings by searching each ancestor's children upward, then sends it an
 * empty collision on start and on every later re-enable.
 */
using UnityEngine;

public class OnStartSendCollision : MonoBehaviour 
{
	EffectSettings effectSettings;
	bool isInitialized;
	void GetEffectSettingsComponent(Transform tr)
	{
		Transform tr1 = tr.parent;
		if(tr1 != null)
		{
			effectSettings =tr1.GetComponentInChildren<EffectSettings>();
			if(effectSettings == null)GetEffectSettingsComponent(tr1.transform);
		}
	}
	void Start() 
	{
		GetEffectSettingsComponent (transform);
		effectSettings.OnCollisionHandler(new CollisionInfo());
		isInitialized = true;
	}

	void OnEnable()
	{
		// OnEnable runs before Start on first activation, so the flag keeps it from using unset
		// settings.
		if(isInitialized) effectSettings.OnCollisionHandler(new CollisionInfo());
	}
}

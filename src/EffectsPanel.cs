using UnityEngine;

public class EffectsPanel : MonoBehaviour
{
	public EffectIcon iconPrefab;

	/// <summary>
	/// When start effect panel, subscribe to the next effect from the player effect manager
	/// </summary>
	void Start()
	{
		// Player.local must already exist when the panel starts.
		Player.local.onAdd += EffectAdded;
	}

	void EffectAdded(Effect effect)
	{
		// Only effects flagged inPanel get an icon.
		if (effect == null || !effect.inPanel)
			return;

		EffectIcon icon = Object.Instantiate(iconPrefab);
		// worldPositionStays false keeps the prefab's UI layout inside the panel.
		icon.transform.SetParent(transform, false);
		icon.SetEffect(effect);
	}
}

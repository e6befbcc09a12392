using UnityEngine;

public static class EntityTypeExtensions {
	public static int ToLayer(this EntityType type) {
		switch(type) {
			// The result is a layer mask bit, not a layer index.
			case EntityType.LocalPlayer : return 1 << LayerMask.NameToLayer("Player");

			default :
				// Any entity type without a case here throws.
				throw new System.InvalidOperationException("Unknown entity type: " + type);
		}
	}
}

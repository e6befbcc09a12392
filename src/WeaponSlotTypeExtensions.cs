/// <summary>
/// Maps each of the two weapon slots to the other one. Any other WeaponSlotType value throws
/// InvalidOperationException.
/// </summary>
public static class WeaponSlotTypeExtensions {
	public static WeaponSlotType Other(this WeaponSlotType slotType) {
		switch(slotType) {
			case WeaponSlotType.First : return WeaponSlotType.Second;
			case WeaponSlotType.Second : return WeaponSlotType.First;

			default :
				throw new System.InvalidOperationException("Unknown slot type: " + slotType);
		}
	}
}

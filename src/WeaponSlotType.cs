public enum WeaponSlotType
{
	/// <summary>
	/// First is 0, the value of any field of this type that is never assigned.
	/// </summary>
	First,
	Second
}

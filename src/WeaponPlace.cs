/// <summary>
/// The palm a weapon is held in.
/// </summary>
public enum WeaponPlace
{
    Right,
    Left
}

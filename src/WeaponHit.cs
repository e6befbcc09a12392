/// <summary>
/// Attack animation set of a weapon; the value is passed to the animator, so keep the order.
/// </summary>
public enum WeaponHit
{
    Hand,
    Sword,
    Spear,
    Bow,
    Pistol
}

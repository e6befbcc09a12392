/// <summary>
/// Run animation set; the value is passed to the animator. Only the bare hand runs Default.
/// </summary>
public enum WeaponRun
{
    Weapon,
    Default
}

public enum WeaponSound
{
    /// <summary>
    /// Default is 0, the value of any field of this type that is never assigned.
    /// </summary>
    Default,
    Blade,
    Blunt,
    Shot
}

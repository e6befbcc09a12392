/// <summary>
/// Chooses between the health and stamina bars.
/// </summary>
public enum StatBarType
{
    HealthBar,
    StaminaBar
}

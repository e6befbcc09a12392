/// <summary>
/// Three aura targets; All is 0 and so the default value.
/// </summary>
public enum AuraTarget
{
	All,
	Creature,
	Player
}

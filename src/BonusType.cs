/// <summary>
/// Six bonus sources numbered 0 through 5 in declaration order.
/// </summary>
public enum BonusType
{
	Ability,
	Building,
	Effect,
	CreatureAura,
	PlayerAura,
	Hit
}

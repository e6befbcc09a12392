/// <summary>
/// How a creature regards a target. Creature.GetBest picks the largest value once Friend is ruled
/// out, so HardEnemy must stay above EasyEnemy, and EasyEnemy above Neutral.
/// </summary>
public enum TargetType
{
	None,
	Neutral,
	EasyEnemy,
	HardEnemy,
	Friend
}

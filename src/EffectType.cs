/// <summary>
/// Six effect modes numbered 0 to 5; Single is the default.
/// </summary>
public enum EffectType
{
	Single,
	Queue,
	Stack,
	Adding,
	Recreate,
	Increment
}

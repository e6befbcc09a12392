/// <summary>
/// Lock states; Unlocked is 0, with TargetChanged as value 2.
/// </summary>
public enum LockState
{
	Unlocked,
	Locked,
	TargetChanged
}

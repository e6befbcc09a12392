/// <summary>
/// Bindable input actions; None is 0, the default, then 25 actions in order.
/// </summary>
public enum InputAction
{
	None,
	Up,
	Down,
	Left,
	Right,
	Use,
	Equipment,
	Build,
	Map,
	Journal,
	Chat,
	PlayerList,
	RotateLeft,
	RotateRight,
	SwapWeapons,
	Sprint,
	OpenInventory,
	MoveToCursor,
	LeftAction,
	RightAction,
	Back,
	Console,
	Drop,
	LockTarget,
	PickNextTarget,
	UseActive
}

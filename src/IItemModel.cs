/// <summary>
/// Read-only item identity and model accessors, plus a Pickup action.
/// </summary>
public interface IItemModel
{
	string Id { get; }

	int Max { get; }

	uint Uid { get; }

	Item Item { get; }

	ObjectModel Model { get; }

	void Pickup();
}

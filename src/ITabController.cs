/// <summary>
/// Tab contract: a name, a TabType, and an active toggle.
/// </summary>
public interface ITabController
{
	string Name { get; }

	TabType TabType { get; }

	void SetActive(bool active);
}

/// <summary>
/// Two callbacks for a pointer entering and leaving a selector.
/// </summary>
public interface ISelectorHandler
{
	void MouseEnter();

	void MouseExit();
}

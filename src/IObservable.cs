/// <summary>
/// Observer registry contract: add, remove, and notify registered observers.
/// </summary>
public interface IObservable
{
	void AddObserver(IObserver observer);

	void RemoveObserver(IObserver observer);

	void NotifyObservers();
}

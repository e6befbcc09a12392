/// <summary>
/// Single callback, UpdateObserver, for objects registered through IObservable.
/// </summary>
public interface IObserver
{
	void UpdateObserver();
}

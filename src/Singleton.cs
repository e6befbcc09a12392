/// <summary>
/// Lazily creates one shared T per type argument on the first GetInstance call; ShutDown clears it,
/// so the next call builds a new one.
/// </summary>
public class Singleton<T> where T :new ()
{
	private static T instance;

	public static T GetInstance()
	{
		if(instance == null)
		{
			instance = new T();
		}

		return instance;
	}

	public static bool IsInstance()
	{
		return (instance == null) ? false : true;
	}

	public static void ShutDown()
	{
		instance = default(T);
	}
}

using UnityEngine;

/// <summary>
/// A coroutine host that outlives its caller: plain classes and objects that may be disabled or
/// destroyed run their coroutines here. It survives scene loads.
/// </summary>
public class JobMaker : MonoBehaviour
{
	private static JobMaker _jobMaker;

	/// <summary>
	/// The global runner, created on first use.
	/// </summary>
	public static JobMaker jobMaker
	{
		get
		{
			if (_jobMaker == null)
				_jobMaker = CreateJobMakerWithOwner("Global");
			return _jobMaker;
		}
	}

	public static JobMaker CreateJobMakerWithOwner(string owner)
	{
		var go = new GameObject("JobMaker (" + owner + ")");
		DontDestroyOnLoad(go);
		return go.AddComponent<JobMaker>();
	}

	/// <summary>
	/// Destroying the component (as owners do) takes its object with it.
	/// </summary>
	private void OnDestroy()
	{
		if (gameObject != null)
			Destroy(gameObject);
	}
}

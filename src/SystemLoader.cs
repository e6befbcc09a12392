using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Publishes the system assets as static instances on Awake, before Start methods that use them.
/// </summary>
public class SystemLoader : MonoBehaviour
{
	[SerializeField]
	private SystemStorage systemStorage;

	void Awake()
	{
		systemStorage.Load();
	}
}

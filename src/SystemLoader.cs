using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Publishes the system assets as static instances on Awake, before Start methods that use them,
/// and loads the data systems.
/// </summary>
public class SystemLoader : MonoBehaviour
{
	[SerializeField]
	private SystemStorage systemStorage;

	void Awake()
	{
		systemStorage.Load();
		// Game data loads once per run; the scene data loads for the game scene and is unloaded
		// again on the way back to the menu.
		InitializeGame.GetInstance();
		if (SceneManager.GetActiveScene().name == Scenes.WorldGeneration)
			Singleton<InitializeScene>.GetInstance();
	}
}

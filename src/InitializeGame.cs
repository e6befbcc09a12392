/*
 * Singleton that creates the audio, color and craft systems and loads effects on construction;
 * UnloadDataBase shuts the same systems down and unloads effects.
 */
using UnityEngine;
using Craft;

public class InitializeGame : Singleton<InitializeGame> {

	public InitializeGame() {
		LoadDataBase();
	}
	public void LoadDataBase() {
		AudioSystem.GetInstance();

		ColorSystem.GetInstance();
		CraftSystem.GetInstance();

		Effect.Load(false, GameMode.Norm);
	}

	public void UnloadDataBase() {
		AudioSystem.ShutDown();

		ColorSystem.ShutDown();
		CraftSystem.ShutDown();

		Effect.Unload();

	}
}

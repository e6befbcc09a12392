/*
 * Singleton that loads the scene-level systems on construction, after first unloading them:
 * weapons, scene objects, quests, hints, sprites, diary, minds and the wild map.
 */
using UnityEngine;
using Diary;

public class InitializeScene : Singleton<InitializeScene> {
    public bool IsMPPrepared;

    public InitializeScene () {
		LoadAllDataBases();
	}

	void LoadAllDataBases() {
        UnloadAllDataBases();

        Weapon.Load();
        SceneObjectSystem.GetInstance();
		QuestSystem.GetInstance();
		TutorialHintSystem.Init();
		SpritesCollection.GetInstance();
		Diary.System.GetInstance();

		MindSystem.Load();

		WildMap.MapController.GetInstance();
    }

    public void UnloadAllDataBases()
    {
        Garden.instance.Unload();

        Weapon.Unload();
        SceneObjectSystem.ShutDown();
        QuestSystem.ShutDown();
        SpritesCollection.ShutDown();
        Diary.System.ShutDown();
        MindSystem.Unload();
        WildMap.MapController.ShutDown();

        // Forces a collection and waits for finalizers so released data is reclaimed before the
        // reload.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
    }
}

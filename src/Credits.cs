/*
 * Returns from the credits screen to the main menu when Escape is pressed, by spawning a loader
 * prefab that loads the MainMenu scene.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
    public LoadingController loaderPrefab;
    public AudioSource music;
    
    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)){
            PressEscape();
        }
    }
    public void PressEscape() {
        LoadingController loader = Instantiate(loaderPrefab) as LoadingController;
        loader.SetLoadingScene(Scenes.MainMenu, true);
    }
}

/*
 * On start, compares the active scene's name with the main menu and then runs Init.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalSettings : MonoBehaviour {

	void Start ()
    {
        if (SceneManager.GetActiveScene().name == Scenes.MainMenu)
        {
        }
        Init();
    }
	
	public void Init () {
		
	}

}

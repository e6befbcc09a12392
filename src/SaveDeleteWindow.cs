/*
 * A confirmation dialog for deleting a save. Both buttons play a click; Yes then confirms and No
 * closes, both through the LoadGameScreen and Tab assigned from code.
 */
using UnityEngine;

public class SaveDeleteWindow : MonoBehaviour
{
	[HideInInspector]
	public LoadGameScreen LoadGameScreen;
	[HideInInspector]
	public LoadGameScreen.LoadGameTab Tab;

	public SaveDeleteWindow()
	{
	}

	public void ButtonYes()
	{
		BackgroundSound.instance.PlaySound("MouseClick", 0f);
		this.LoadGameScreen.DeleteConfirmed(this.Tab);
	}

	public void ButtonNo()
	{
		BackgroundSound.instance.PlaySound("MouseClick", 0f);
		this.LoadGameScreen.CloseDeleteWindow(this.Tab);
	}
}

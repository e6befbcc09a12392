/*
 * Shows this dialog when the current save is flagged to regenerate its world on load, and hides it
 * when the shared window manager reports that this dialog's ID was closed.
 */
using UnityEngine;

public class SaveConvertDialog : MonoBehaviour
{
	CanvasGroup myCanvasGroup;
	GUICanvasSoul canvassoul;
	string myID = "saveConvertDialog";

	private void Start()
	{
		canvassoul = GUICanvasSoul.Instance;
		// The handler hears every window's close, so CloseWindow filters by ID; it is removed
		// again in OnDestroy.
		canvassoul.closeWindowEvent += CloseWindow;
		myCanvasGroup = GetComponent<CanvasGroup>();
		if (Save.current != null && Save.current.RegenWorldOnLoad)
		{
			OpenWindow();
		}
	}

	public void OnDestroy()
	{
		canvassoul.closeWindowEvent -= CloseWindow;
	}

	void OpenWindow()
	{
		if (canvassoul.CanOpenWindow(myID, 1))
		{
			myCanvasGroup.alpha = 1f;
			myCanvasGroup.interactable = true;
			myCanvasGroup.blocksRaycasts = true;
		}
	}

	public void Close()
	{
		canvassoul.CloseWindow(myID);
	}

	private void CloseWindow(string id)
	{
		if (id != myID)
			return;

		myCanvasGroup.alpha = 0f;
		myCanvasGroup.interactable = false;
		myCanvasGroup.blocksRaycasts = false;
	}
}

/*
 * Keeps the popup's stat line current: each stat change rewrites the label and refits its
 * background.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpStatListener : StatListener {

	public Text ListeningText;

	public PopUpUIWindow popupwindowcontroller;

	protected override void Changed (Stat stat) {
		ListeningText.text = type.ToString ().T ().ToUpper () + ":  " + GetString ();
		popupwindowcontroller.SimpleBGFit ();
	}
}

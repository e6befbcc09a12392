/*
 * Appends each direct child's index to its name, e.g. "Rock" becomes "Rock (2)".
 */
using UnityEngine;

public class Renamer : MonoBehaviour {
	public void RenameObjects() {
		for (int i = 0; i < transform.childCount; ++i)
			transform.GetChild(i).name = transform.GetChild(i).name + " (" + i + ")";
	}
}

/*
 * Shows or hides a canvas group with one flag, switching visibility, interaction and raycast
 * blocking together.
 */
using UnityEngine;

public static class CanvasGroupExtension {
	public static void SetActive(this CanvasGroup group, bool active) {
		group.alpha = active ? 1 : 0;
		group.interactable = active;
		group.blocksRaycasts = active;
	}
}

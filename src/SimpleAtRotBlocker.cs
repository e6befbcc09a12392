/*
 * Sits on UI elements. While the pointer is over one and no window is open, the local player's
 * attack and rotation are blocked and the Selector is turned off. On exit both are restored, but
 * the Selector is re-enabled only after any drag has ended. setted records whether a block is
 * still in place, so OnDestroy can undo it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class SimpleAtRotBlocker : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private GUICanvasSoul canvassoul;
	private bool setted;
	private bool waitingForDragEnd;

	private void Awake()
	{
		canvassoul = GUICanvasSoul.Instance;
	}

	public void OnPointerEnter(PointerEventData eventData)
    {
		// Cancels a WaitForDragEnd started by an earlier exit, so re-entering during a drag keeps
		// the Selector off.
		waitingForDragEnd = false;

		if (canvassoul.IsNoOpenWindows() && Player.local != null)
		{
			Player.local.control.SetBlockAttackAndRotation(true);
			Selector.instance.enabled = false;

			setted = true;
		}

		canvassoul.isMouseEnteredGUI = true;
    }

	public void OnPointerExit(PointerEventData eventData)
	{
		if (canvassoul.IsNoOpenWindows() && Player.local != null)
		{
			Player.local.control.SetBlockAttackAndRotation(false);
			if (!canvassoul.InDrag)
				Selector.instance.enabled = true;
			else
				StartCoroutine(WaitForDragEnd());

			setted = false;
		}

		canvassoul.isMouseEnteredGUI = false;
	}

	private void OnDestroy()
	{
		if(setted && Application.isPlaying && canvassoul && Player.local != null && Selector.instance)
		{
			Player.local.control.SetBlockAttackAndRotation(false);
			Selector.instance.enabled = true;
		}
		
		if (canvassoul)
		{
			canvassoul.isMouseEnteredGUI = false;
		}
	}

	private IEnumerator WaitForDragEnd()
	{
		waitingForDragEnd = true;
		while(canvassoul.InDrag)
		{
			if (waitingForDragEnd == false)
				yield break;
			yield return YieldContainer.EndOfFrame;
		}
		Selector.instance.enabled = true;
		waitingForDragEnd = false;
	}
}

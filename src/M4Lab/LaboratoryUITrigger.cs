/*
 * Shows the final UI while the local, living player is inside this trigger volume. On entry it
 * also posts a chat line filled with the player's net nick and raises the M3ReadyToGo quest event,
 * and on exit it hides the final UI again.
 */
using UnityEngine;

namespace M4Lab
{
	public class LaboratoryUITrigger : MonoBehaviour
	{
		private void OnTriggerEnter(Collider other)
		{
			Player component = other.GetComponent<Player>();
			if (component == null || component.isDead || !component.isLocal)
			{
				return;
			}
			GUICanvasSoul.Instance.SetFinalUI(true);
			"Interface:Chat:PlayerFinal".T("[username]", Profile.netNick).ToChat();
			Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "M3ReadyToGo", false, false);
		}

		private void OnTriggerExit(Collider other)
		{
			// Exit looks for the Player on the collider's parents and skips the isDead check, so
			// the UI is hidden even if the player died inside.
			Player componentInParent = other.GetComponentInParent<Player>();
			if (componentInParent == null || !componentInParent.isLocal)
			{
				return;
			}
			GUICanvasSoul.Instance.SetFinalUI(false);
		}
	}
}

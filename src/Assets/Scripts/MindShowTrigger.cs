/*
 * On entering a collider, finds a Player on it or its parents, and if that player is alive and
 * local, asks MindSystem to show the set thought.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class MindShowTrigger : MonoBehaviour
	{
		[SerializeField] private string m_MindId = string.Empty;

		public void OnTriggerEnter (Collider other)
		{
			if (m_MindId == null)
				return;
			Player player = other.GetComponentInParent<Player>();
			if (player == null || player.isDead || !player.isLocal)
				return;
			MindSystem.Think(m_MindId, player);
		}
	}
}

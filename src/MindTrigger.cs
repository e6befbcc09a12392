/*
 * When a live, local Player's own collider enters, shows the set thought and disables this
 * collider so it fires only once.
 */
using UnityEngine;

public class MindTrigger : MonoBehaviour
{
	public string m_MindID;

	void OnTriggerEnter(Collider other)
	{
		if (m_MindID == null)
			return;
		Player player = other.GetComponent<Player>();
		if (player == null || player.isDead || !player.isLocal)
			return;
		MindSystem.Think(m_MindID, player);
		GetComponent<Collider>().enabled = false;
	}
}

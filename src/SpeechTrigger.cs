/*
 * When a live, local Player's own collider enters, plays the set speech through MindSystem and
 * disables this collider so it fires only once.
 */
using UnityEngine;

public class SpeechTrigger : MonoBehaviour
{
	public string m_SpeechID;

	void OnTriggerEnter(Collider p_Other)
	{
		if (m_SpeechID == null)
			return;
		Player player = p_Other.GetComponent<Player>();
		if (player == null || player.isDead || !player.isLocal)
			return;
		MindSystem.Speech(m_SpeechID, player);
		GetComponent<Collider>().enabled = false;
	}
}

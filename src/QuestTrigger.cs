/*
 * Sends quest events when a living local player enters its trigger collider, then destroys its
 * game object. Each index pairs a value from m_QuestsID with the type at the same index in
 * m_DependecyTypes.
 */
using UnityEngine;

public class QuestTrigger : MonoBehaviour
{
    public string[] m_QuestsID;
    public TaskDependency.DependencyType[] m_DependecyTypes;

    void OnTriggerEnter(Collider p_Other)
    {
        Player p_player = p_Other.GetComponent<Player> ();
        // Other colliders, dead players and remote players are ignored, and the trigger stays.
        if (p_player == null || p_player.isDead || !p_player.isLocal)
            return;

        for (int i = 0; i < m_QuestsID.Length; i++) 
        {
            if (!string.IsNullOrEmpty (m_QuestsID [i]) && m_DependecyTypes [i] != TaskDependency.DependencyType.NONE)
                Singleton<QuestSystem>.GetInstance().NotifyEvent (m_DependecyTypes [i], m_QuestsID [i], false);
        else
            Debug.Log("Cannot Notify QuestSystem, QuestID is null or TaskDependency is None");
        }
        // Runs even when some pairs were skipped.
        Destroy(gameObject);
    }
}

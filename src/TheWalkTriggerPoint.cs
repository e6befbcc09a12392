/*
 * Trigger-volume checkpoint. When the local player's collider enters, it passes _idPoint to its
 * TheWalkTrigger. It ignores colliders without a Player and remote players.
 */
using UnityEngine;

public class TheWalkTriggerPoint : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Player player = other.GetComponent<Player>();
        if (player == null)
        {
            return;
        }
        if (Player.local.Equals(player))
        {
            this._walkTrigger.SetTriggerPoint(this._idPoint);
        }
    }

    [SerializeField]
    private TheWalkTrigger _walkTrigger;

    [SerializeField]
    private string _idPoint;
}

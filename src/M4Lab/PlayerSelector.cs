/*
 * Remembers the last living local player to enter the trigger and can teleport that player behind
 * a fade.
 */
using UnityEngine;

namespace M4Lab {
    public class PlayerSelector : MonoBehaviour {

        public Player player;

        void OnTriggerEnter(Collider other) {
            Player otherPlayer = other.GetComponent<Player>();

            if (otherPlayer == null || otherPlayer.isDead || !otherPlayer.isLocal) {
                return;
            }

            MindSystem.Think("M4Alarm", otherPlayer);

            player = otherPlayer;
        }

        public void Teleport(Vector3 position) {
            // Does nothing until a player has entered the trigger.
            if (player == null) {
                return;
            }

            GUICanvasSoul.Instance.SetEndingUI(true);

            StartCoroutine(Teleporting(position));
        }

        private System.Collections.IEnumerator Teleporting(Vector3 position) {
            yield return GUICanvasSoul.Instance.Fading(1f);
            // Random.Range with ints excludes the maximum, so each offset is a whole number from
            // -5 to 4, for example (3, 0, -5).
            player.transform.position = position + new Vector3(Random.Range(-5, 5), 0, Random.Range(-5, 5));
            CameraMovement.instance.ResetPosition();
            StartCoroutine(GUICanvasSoul.Instance.Fading(0));
        }
    }
}

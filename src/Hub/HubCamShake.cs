/*
 * Shakes the camera while the local player is inside this trigger and the terminal is active. The
 * trigger callbacks track only the local player, and ShakeUpdate plays or stops CameraShake each
 * frame depending on that. ActivateNonActive stops the shaking and disables the GameObject.
 */
using System.Collections;
using UnityEngine;

namespace Hub {
    public class HubCamShake : Terminal {

        private CameraShake camShake;
        public Player player;
        public bool canShake;

        private void Start() {
            camShake = CameraMovement.instance.gameObject.GetComponent<CameraShake>();
        }

        private void OnTriggerEnter(Collider other) {
            Player localPlayer = other.GetComponent<Player>();

            // Remote players are ignored, so only the local player being inside drives the local
            // camera shake.
            if (localPlayer == null || !localPlayer.isLocal) {
                return;
            }
            
            player = localPlayer;
        }
        
        private void OnTriggerExit(Collider other) {
            Player localPlayer = other.GetComponentInParent<Player>();

            if (localPlayer == null || !localPlayer.isLocal) {
                return;
            }

            player = null;
            camShake.Stop();
        }

        private void OnDisable() {
            StopCoroutine(ShakeUpdate());
            if (camShake) {
                camShake.Stop();
            }
        }

        /// <summary>
        /// Does nothing while canShake is false but keeps looping; deactivation clears canShake and
        /// disables the GameObject, which ends the coroutine.
        /// </summary>
        private IEnumerator ShakeUpdate() {
            while (true) {
                if (canShake) {
                    if (player != null) {
                        camShake.Play(1f);
                    } else {
                        camShake.Stop();
                    }

                    yield return YieldContainer.EndOfFrame;
                }

                yield return YieldContainer.EndOfFrame;
            }
        }

        protected override void ActivateActive() {
            canShake = true;
            StartCoroutine(ShakeUpdate());
        }

        public override void ActivateNonActive() {
            canShake = false;
            StopCoroutine(ShakeUpdate());
            camShake.Stop();
            gameObject.SetActive(false);
        }
    }
}

/*
 * Drives a clone of the player in a cutscene. Its public methods are called from outside: they
 * fire the gun with a light flash, play the death explosion and wake the sentinel, sink the clone
 * into the ground and schedule the ending text. Start adds the Sound and DialogCreator components
 * that the other methods rely on, so it must run before them.
 */
using System.Collections;
using UnityEngine;

namespace OldTerminal {
    public class PlayerClone : MonoBehaviour {
        public CutScene cutScene;
        public ParticleSystem gunParticle;
        public Light gunLight;
        public ParticleSystem deathParticle;
        public SubtitlesArea subtitlesArea;

        private DialogCreator dialog;

        private Sound sound;
        /// <summary>
        /// Duration in seconds of each spoken line; SayBeforeDeath sets it before Say reads it.
        /// </summary>
        private float lifeTime;

        private void Start() {
            sound = gameObject.AddComponent<Sound>();
            gunLight.enabled = false;
            dialog = gameObject.AddComponent<DialogCreator>();
        }

        public void PlayerSuicide() {
            sound.Play("BerettaFire", 25f);
            gunParticle.Play();
            StartCoroutine(GunLight());
        }

        public void EndOfDeath() {
            BackgroundSound.instance.PlaySound("Boom");
            sound.Play(deathParticle.gameObject, "SentinelBoomAppearance", 35f);
            deathParticle.Play();
            StartCoroutine(SentinelAwake());
        }

        private IEnumerator SentinelAwake() {
            // The sentinel actions start 1.4 seconds after the explosion, and the particles stop 1
            // second after that.
            yield return YieldContainer.Get(1.4f);
            cutScene.StartSentinelActions();
            if (subtitlesArea.showSubtitles) {
                MindSystem.Think("MeetPhantom", Player.local);
            }
            yield return YieldContainer.Get(1f);
            deathParticle.Stop();
        }

        private IEnumerator GunLight() {
            gunLight.enabled = true;
            // Turns the gun light on for a single 0.1-second flash.
            yield return YieldContainer.Get(0.1f);
            gunLight.enabled = false;
        }

        public void Invise() {
            StartCoroutine(GoDown());
        }

        private IEnumerator GoDown() {
            // 1000 fixed steps of 0.02 units move the clone 20 units down in total before the
            // particles stop.
            for (var i = 0; i < 1000; i++) {
                var position = gameObject.transform.position;
                position -= new Vector3(0.0f, 0.02f, 0.0f);
                gameObject.transform.position = position;
                yield return YieldContainer.FixedUpdate;
            }
            deathParticle.Stop();
        }

        private void SayBeforeDeath() {
            lifeTime = 1.8f;
            StartCoroutine(Say());
        }

        private IEnumerator Say() {
            // Two lines, each shown for lifeTime seconds; the second waits until the first
            // expires, and each is copied to subtitles when the area has them enabled.
            GUICanvasSoul.Instance.InstDialog(gameObject, "Dialog:MSentinel:Msg1".T().ToUpper(), true, lifeTime, 30f, 2f, true);
            if (subtitlesArea.showSubtitles) {
                GUICanvasSoul.Instance.GameInterface.SubtitlesController.ShowSubtitles(null, "Dialog:MSentinel:Msg1".T().ToUpper(), lifeTime);
            }
            yield return YieldContainer.Get(lifeTime);
            GUICanvasSoul.Instance.InstDialog(gameObject, "Dialog:MSentinel:Msg2".T().ToUpper(), true, lifeTime, 30f, 2f, true);
            if (subtitlesArea.showSubtitles) {
                GUICanvasSoul.Instance.GameInterface.SubtitlesController.ShowSubtitles(null, "Dialog:MSentinel:Msg2".T().ToUpper(), lifeTime);
            }
        }

        public void PlayMusic() {
            StartCoroutine(ShowEndingMessage());
        }

        private IEnumerator ShowEndingMessage() {
            // After a 31.5-second wait, plays a sonar sound, shows the ending text and reports the
            // SentinelLeft quest event.
            yield return YieldContainer.Get(31.5f);
            BackgroundSound.instance.PlaySound("Sonar");
            GUICanvasSoul.Instance.InstEndingText();
            Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "SentinelLeft");
        }
    }
}

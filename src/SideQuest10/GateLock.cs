/*
 * Breaks a gate lock. Activation forces the doors into the Error state, plays sparks and sounds,
 * lights red blinking lamps and reports S10GatesAreOpen to the quest system. After a delay it
 * opens the areas under updateArea for pathfinding.
 */
using UnityEngine;

namespace SideQuest10 {
    public class GateLock : Terminal {
        [Header("This terminal")]
        public ParticleSystem sparks;
        public Door[] doors;
        public Light[] lights;
        public AudioSource audio;
        public BoxCollider[] updateArea;
        
        public override void Start() {
            base.Start();
            // The lamps stay off until the lock is broken.
            foreach (var light in lights) {
                light.enabled = false;
            }
        }

        protected override void ActivateActive() {
            base.ActivateActive();
            Action();
        }

        private void Action() {
            foreach (var door in doors) {
                door.State = TerminalState.Error;
                door.Perform();
            }

            sparks.Play(true);
            m_Sound.Play("ElectricZap", 10f);
            audio.Play();
            // Returns the terminal to NonActive right after the one-time effect.
            State = TerminalState.NonActive;
            foreach (var light in lights) {
                light.color = Color.red;
                light.enabled = true;
            }
            StartCoroutine(Blinking());
            StartCoroutine(UpdateArea());
            
            Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S10GatesAreOpen");
        }

        private System.Collections.IEnumerator UpdateArea() {
            yield return YieldContainer.Get(1.5f);
            foreach (var boxCollider in updateArea) {
                // The layer changes before the graph update so the rescan sees it, and the
                // collider is disabled only afterwards because a disabled collider reports empty
                // bounds.
                boxCollider.gameObject.layer = LayerMask.NameToLayer("Default");
                AstarPath.active.UpdateGraphs(boxCollider.bounds);
                boxCollider.enabled = false;
            }
        }

        private System.Collections.IEnumerator Blinking() {
            while (true) {
                foreach (var light in lights) {
                    light.enabled = true;
                    // Range(0, 100) yields 0 to 99, so on each 0.1-second tick a lamp is dark with
                    // a 5 in 100 chance.
                    if (UnityEngine.Random.Range(0, 100) >= 95) {
                        light.enabled = false;
                    }
                }
                yield return YieldContainer.Get(0.1f);
            }
        }
    }
}

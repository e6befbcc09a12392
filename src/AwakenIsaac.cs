/*
 * Holds a creature dormant until an object on the "Usable" layer enters its trigger. It then moves
 * the creature along waypoint transforms with climb animations and step sounds. At the end it
 * re-enables the creature's AI, hands local players among its closest easy enemies to MindSystem
 * and destroys the waypoints and itself. A completed quest task skips the climb entirely.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class AwakenIsaac : MonoBehaviour {

    private Animator animator;
    private Creature creature;
    public float speed = 2f;
    public Transform[] path;
    public int index;
    private float next = 0.3f;
    private bool isClimbing;

    private void Awake() {
        animator = GetComponentInParent<Animator>();
        creature = GetComponentInParent<Creature>();
        isClimbing = false;
        foreach(Transform t in path) {
            // Waypoints are markers only and stay invisible.
            t.GetComponent<Renderer>().enabled = false;
        }
    }

    private void OnEnable() {
        creature.enabled = false;
        StartCoroutine(IdleSound());
        if(Singleton<QuestSystem>.GetInstance().IsTaskCompleted("S3LostFuture", "AwakenIsaac")) {
            // Pointing index past the last waypoint makes the next Update hand control straight
            // back to the creature.
            index = path.Length;
            isClimbing = true;
        }
    }

    private void OnTriggerEnter(Collider other) {
        if(isClimbing || other.gameObject.layer != LayerMask.NameToLayer("Usable"))
            return;
        ObjectModel model = other.GetComponentInParent<ObjectModel>();
        if(model == null)
            return;
        // The object is consumed and the Climb trigger fires even when the task is already done.
        model.Remove();
        animator.SetTrigger("Climb");
        if(Singleton<QuestSystem>.GetInstance().IsTaskCompleted("S3LostFuture", "AwakenIsaac"))
            return;
        Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "IsaacIsAwaken", false, false);
        creature.transform.position = path[0].position;
        index = 1;
        foreach(Transform t in path)
        {
            // Detached so the waypoints keep their world positions while the creature moves.
            t.parent = null;
        }
        isClimbing = true;
        StartCoroutine(ClimbSound());
    }

    private void Update() {
        if(!isClimbing) return;
        if(index < path.Length) {
            Vector3 delta = path[index].position - creature.transform.position;
            // Advances once within 0.3 units, though this frame still moves along the old delta.
            if(delta.magnitude < next) {
                index++;
                animator.SetTrigger("Climb2");
            }
            creature.transform.Translate(delta.normalized * speed * Time.deltaTime, Space.World);
            return;
        }
        // Reached once, after the last waypoint, since the object is destroyed in the same frame.
        creature.enabled = true;
        foreach(ObjectModel m in creature.ClosestEasyEnemies.Select(a => a.GetComponent<ObjectModel>())) {
            if(m is Player && (m as Player).isLocal)
                MindSystem.Creature(creature.id, m as Player);
        }
        foreach(Transform t in path) {
            Destroy(t.gameObject);
        }
        Destroy(gameObject);
    }

    private IEnumerator IdleSound() {
        while(enabled) {
            if(!creature.active && creature.sound)
                creature.sound.Play(SoundType.Idle, 20f);
            yield return YieldContainer.Get(5f);
        }
    }

    /// <summary>
    /// Two steps per loop, 0.66 s apart, until the component is disabled or destroyed.
    /// </summary>
    private IEnumerator ClimbSound() {
        while(enabled) {
            creature.sound.Play(SoundType.StepStair, 12f);
            yield return YieldContainer.Get(0.66f);
            creature.sound.Play(SoundType.StepStair, 12f);
            yield return YieldContainer.Get(0.66f);
        }
    }
}

/*
 * Moves a networked creature along a supplied trajectory every frame, turning it and feeding its
 * rotation and speed to its animator. Enabled registers the creature with CreatureManager and
 * starts the Moving coroutine. If the manager does not exist yet, it first waits frame by frame.
 * Disabling unregisters the creature. SetTrajectory trims the path, and Moving picks a direction
 * from the path or the target and hands it to Move. Nothing runs without
 * MultiplayerManager.instance, and steering happens only while creature.active is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CreatureTransform : MonoBehaviour {

    public bool tileChanged;
    public Index previousTilePos;

    public Creature creature { get; private set; }

    Transform tr;
    float rotationSpeed = 180f;
    float rotation;
    float rotationVelocity;
    float rotationTime = 0.1f;
    float maxAngle = 40f;
    float accelerationTime = 0.3f;
    float maxAcceleration = 6f;

    [SerializeField]
    int index;
    float playerOffset = 0.87f;
    GameObject target;
    float nextDistance = 1f;
    float stateIntensity;
    bool canMove;
    Vector3[] currentTrajectory;
    Vector3 lastPos;
    Vector3 velocity;
    Vector3 acceleration;
    Vector3 direction;

    public void SetTarget (GameObject target) {
        this.target = target;
    }

    /// <summary>
    /// Drops every point up to and including the one nearest the creature, so it never walks back.
    /// For example, distances 5, 2 and 4 give argMinDist 1, leaving only the third point. An empty
    /// input or an empty remainder falls back to a two-point path from position toward position +
    /// direction. It reads tr, so Start or StartEmulate must have run first.
    /// </summary>
    public void SetTrajectory (Vector3 position, Vector3 direction, Vector3[] trajectory) {
        canMove = true;
        index = 0;
        if (trajectory == null || trajectory.Length == 0) {
            currentTrajectory = new Vector3[] { position, position + direction };
            return;
        }
        int argMinDist = 0;
        float minDist = (trajectory[0] - tr.position).magnitude;
        for (int i = 1; i < trajectory.Length; i++) {
            float d = (trajectory[i] - tr.position).magnitude;
            if (d < minDist) {
                minDist = d;
                argMinDist = i;
            }
        }
        var traj = new List<Vector3>(trajectory);
        traj.RemoveRange(0, argMinDist + 1);
        if (traj.Count == 0) {
            currentTrajectory = new Vector3[] { position, position + direction };
        }
        else {
            currentTrajectory = traj.ToArray();
        }
    }

    void Awake () {
        if (!MultiplayerManager.instance) {
            return;
        }
        creature = GetComponent<Creature>();
    }

    void Start () {
        if (!MultiplayerManager.instance) {
            return;
        }
        lastPos = transform.position;
        tr = transform;
    }

    [ContextMenu("StartEmulate")]
    void StartEmulate () {
        creature = GetComponent<Creature>();
        lastPos = transform.position;
        tr = transform;
        StartCoroutine(Moving());
    }

    public void Enabled (bool state) {
        if (!(bool)MultiplayerManager.instance) {
            return;
        }
        // Stopping first keeps Moving from running twice and ends any pending waitCreatureManager.
        StopAllCoroutines();
        if (state) {
            if (!CreatureManager.GetManager()) {
                if (MultiplayerManager.instance) {
                    StartCoroutine(waitCreatureManager());
                }
                return;
            }
            CreatureManager.GetManager().AddCreature(creature.uid, this);
            // Asks the server who runs this creature; the answer comes back through Rpc_CheckOwning.
            CreatureManager.GetManager().CreatureEnabled(creature.uid);
            StartCoroutine(Moving());
        }
        else if (CreatureManager.GetManager() != null) {
            CreatureManager.GetManager().CreatureDisabled(creature.uid);
            CreatureManager.GetManager().RemoveCreature(creature.uid);
        }
    }

    /// <summary>
    /// Polls at each frame end until the manager exists, then re-enters Enabled(true) to register
    /// and start moving.
    /// </summary>
    IEnumerator waitCreatureManager () {
        while (!CreatureManager.GetManager()) {
            yield return YieldContainer.EndOfFrame;
        }
        Enabled(true);
    }

    void Move (Vector3 direction, float intensity) {
        // At zero speed the animator parameters are zeroed and no turning or translation happens;
        // velocity keeps its last value.
        if (creature.speed.value == 0f) {
            creature.control.animator.SetFloat("Rotation", 0);
            creature.control.animator.SetFloat("Speed", 0);
            return;
        }
        Vector3 forward = transform.forward;
        float dot = Vector3.Dot(forward, direction);
        float sign = Mathf.Sign(Vector3.Cross(forward, direction).y);
        // A direction behind the creature (dot < 0) drives rotation toward a full ±1. Otherwise it
        // scales with the angle over 70, so 35° targets 0.5.
        if (dot < 0f) {
            rotation = Mathf.SmoothDamp(rotation, sign, ref rotationVelocity, rotationTime, 4f);
        }
        else {
            rotation = Mathf.SmoothDamp(rotation, sign * Vector3.Angle(forward, direction) / 70f, ref rotationVelocity, rotationTime, 4f);
        }
        creature.control.animator.SetFloat("Rotation", rotation);
        // The turn rate is |rotation| × 180°/s, so rotation 0.5 at 60 fps turns 1.5° per frame.
        float rotateAngle = Mathf.Abs(rotation) * rotationSpeed * Mathf.Deg2Rad * Time.deltaTime;
        forward = Vector3.RotateTowards(forward, direction, rotateAngle, 0f);
        // While turning around, forward is flattened to horizontal. Otherwise its pitch is clamped
        // to maxAngle (40°) from the horizontal plane.
        if (dot < 0f) {
            forward.y = 0;
        }
        else {
            Vector3 axis = forward;
            axis.y = 0;
            if (Vector3.Angle(forward, axis) > maxAngle) {
                forward = Vector3.RotateTowards(axis, forward, Mathf.Deg2Rad * maxAngle, 0f);
            }
        }
        transform.forward = forward;
        // Velocity eases toward direction × intensity over 0.3 s with acceleration capped at 6.
        // Travel is then scaled by creature speed and Stat.baseSpeed.
        velocity = Vector3.SmoothDamp(velocity, direction * intensity, ref acceleration, accelerationTime, maxAcceleration);
        tr.Translate(velocity * creature.speed.value * Stat.baseSpeed * Time.deltaTime, Space.World);
        creature.control.animator.SetFloat("Speed", velocity.magnitude * creature.speed.value / 100f);
    }

    IEnumerator Moving () {
        direction = Vector3.zero;
        while (true) {
            // Leaves the loop for good once the creature is dead.
            if (!creature.active && currentTrajectory != null && currentTrajectory.Length > 0) {
                if (creature.isDead) {
                    break;
                }
                // Skips points closer than nextDistance, leaving direction aimed at the first
                // farther point.
                while (index < currentTrajectory.Length) {
                    direction = currentTrajectory[index] - tr.position;
                    if (direction.magnitude < nextDistance) {
                        index++;
                    }
                    else {
                        break;
                    }
                }
                if (target != null) {
                    // Within 1 unit of the target the creature aims at it, lowered by
                    // playerOffset, and stops. Once the path is used up, it heads for the target
                    // instead.
                    if ((target.transform.position - tr.position).magnitude < 1) {
                        direction = target.transform.position - tr.position - Vector3.up * playerOffset;
                        canMove = false;
                    }
                    else if (index >= currentTrajectory.Length) {
                        direction = target.transform.position - tr.position - Vector3.up * playerOffset;
                        canMove = true;
                    }
                }
                else if (index >= currentTrajectory.Length) {
                    // Without a target, it halts within nextDistance of the last path point.
                    direction = currentTrajectory[currentTrajectory.Length - 1] - tr.position;
                    if (direction.magnitude < nextDistance) {
                        canMove = false;
                    }
                }
                // When canMove is false, zero intensity lets velocity ease to rest instead of
                // stopping at once.
                Move(direction.normalized, canMove ? stateIntensity : 0);
            }
            yield return YieldContainer.EndOfFrame;
        }
    }
}

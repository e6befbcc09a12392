/*
 * Moves an actor along grid paths from the A* Seeker and keeps copies on other clients in step
 * through WorldSync. The walker counts as active only near the grid centre: OnEnable checks this
 * at once and then once a second. Active walkers request paths, turn them into a trajectory,
 * reserve the grid node they stand on and broadcast targets and trajectories. Inactive ones only
 * follow what the static handlers hand them. Update steers each frame towards the point
 * NextPosition returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;

[RequireComponent(typeof(Seeker), typeof(SimpleSmoothModifier))]
public class AIWalker : Actor {
    public bool active;
    public bool hasPath;

    public ObjectModel target { get; private set; }
    protected List<Vector3> trajectory { get; private set; }

    private Animator _animator;
    private Animator Animator {
        get { return _animator ?? (_animator = GetComponent<Animator>()); }
    }

    private Seeker _seeker;
    private Seeker Seeker {
        get { return _seeker ?? (_seeker = GetComponent<Seeker>()); }
    }

    /// <summary>
    /// Searching is allowed again findingTime after lastFinding, which a successful search sets to
    /// Time.time + nextTime; with nextTime 1 the next search may start 1.25 s later.
    /// </summary>
    protected bool canFind {
        get { return Time.time > lastFinding + findingTime; }
    }

    /// <summary>
    /// Share of the grid's smaller side that bounds the activation box around the grid centre.
    /// </summary>
    private const float activePercent = 0.9f;
    /// <summary>
    /// Radius within which a waypoint counts as reached; also the largest gap allowed between a
    /// point and its nearest node in IsWalkable.
    /// </summary>
    private const float nextDistance = 1f;

    private readonly WaitForSeconds waitGrid = new WaitForSeconds(1f);

    private float lastFinding;

    private bool inPretenders;
    private Coroutine gridChecking;
    private Path path;
    private Vector3[] near;
    private Vector3 lastPosition;

    /// <summary>
    /// Static, so one value governs the search interval of every walker.
    /// </summary>
    public static float findingTime = 0.25f;

    public AIWalker() {
        // The four horizontal unit offsets that GetStart tries around a blocked point.
        near = new Vector3[] { Vector3.back, Vector3.right, Vector3.left, Vector3.forward };
    }

    /// <summary>
    /// Reloading drops any pretender registration, target, busy node and route carried over from
    /// previous data; a pooled model is enabled, and registers, before it loads.
    /// </summary>
    public override void Load(ObjectData data) {
        if(inPretenders)
            WorldSync.RemovePretender(uid, isDead);
        inPretenders = false;
        base.Load(data);
        target = null;
        m_BusyNode = null;
        Stop();
    }

    public virtual void OnEnable() {
        // Seeds lastPosition so that IsWalkable has a reference area before the first UpdateNode.
        lastPosition = position;
        // Decides activity at once instead of waiting the coroutine's first one-second tick.
        CheckGridForTheFirstTime();
        gridChecking = StartCoroutine(GridChecking());
    }

    public override void Die() {
        base.Die();
        // Frees the reserved node so other walkers can path through the cell, then unregisters
        // before the periodic check is stopped.
        SetNodesWalkable(true);
        Active(false);
        if(gridChecking != null) {
            StopCoroutine(gridChecking);
            gridChecking = null;
        }
    }

    /// <summary>
    /// Health is zeroed on the data even when no model is loaded; Die runs only if one is.
    /// </summary>
    public static void Die(uint uid) {
        ObjectData data = ObjectData.Get(uid);
        if(data == null) return;
        data.health = 0f;
        if(data.model != null)
            data.model.Die();
    }

    private void CheckGridForTheFirstTime() {
        GridGraph grid = AIGrid.Grid();
        if(grid != null) {
            // Half of 90% of the smaller side: a 100 by 80 grid with nodeSize 1 gives 36, so the
            // walker is active within 36 units on x and z and 100 on y.
            float distance = Mathf.Min(grid.width, grid.depth) * grid.nodeSize * activePercent / 2f;
            float xd = grid.center.x - position.x, yd = grid.center.y - position.y, zd = grid.center.z - position.z;
            Active(Mathf.Abs(xd) < distance && Mathf.Abs(yd) < 100f && Mathf.Abs(zd) < distance);
        }
    }

    private IEnumerator GridChecking() {
        // Repeats the activation test once a second for as long as the component is enabled.
        while(enabled) {
            GridGraph grid = AIGrid.Grid();
            float distance = Mathf.Min(grid.width, grid.depth) * grid.nodeSize * activePercent / 2f;
            float xd = grid.center.x - position.x, yd = grid.center.y - position.y, zd = grid.center.z - position.z;
            bool act = Mathf.Abs(xd) < distance && Mathf.Abs(yd) < 100f && Mathf.Abs(zd) < distance;
            Active(act);
            yield return waitGrid;
        }
    }

    public virtual void Active(bool active, bool sync = true) {
        // Nothing happens when the requested state already holds.
        if(this.active == active) return;
        // With sync in multiplayer, only the pretender registration through WorldSync changes
        // here; the active flag itself is set on the else branch alone, reached by the static
        // overload or when there is no MultiplayerManager.
        if(sync && MultiplayerManager.instance) {
            if(active && !inPretenders) {
                WorldSync.AddPretender(uid);
                inPretenders = true;
            }
            if(!active && inPretenders) {
                WorldSync.RemovePretender(uid, isDead);
                inPretenders = false;
            }
        }
        else this.active = active;
    }

    public static void Active(uint uid, bool active) {
        ObjectData data = ObjectData.Get(uid);
        if(data != null && data.model != null && data.model is AIWalker)
            (data.model as AIWalker).Active(active, false);
    }

    protected virtual void Stop() {
        // Release balances the Claim made in TrajectoryTo.
        if(path != null)
            path.Release(this);
        path = null;
        hasPath = false;
        if(trajectory != null)
            trajectory.Clear();
    }

    public void ClearPath() {
        if(path != null)
            path.Release(this);
        path = null;
        hasPath = false;
        if(trajectory != null)
            trajectory.Clear();
    }

    public void ClearNode() {
        // The old node is freed before it is forgotten, so a later UpdateNode will not free it a
        // second time.
        SetNodesWalkable(true);
        m_BusyNode = null;
    }

    public virtual void SetTarget(ObjectModel target) {
        if(this.target == target) return;
        this.target = target;
        // Broadcasts only on change; a target uid of 0 stands for no target.
        WorldSync.SetTarget(uid, position, target != null ? target.uid : 0);
    }

    public static void SetTarget(uint uid, Vector3 position, uint targetUid) {
        ObjectData data = ObjectData.Get(uid);
        if(data == null) return;
        // The position is always applied; only an inactive walker takes the target and a one-point
        // trajectory to the sender's reported spot.
        data.Move(position);
        if(data.model == null || !(data.model is AIWalker)) return;
        ObjectData t = (targetUid > 0) ? ObjectData.Get(targetUid) : null;
        AIWalker walker = data.model as AIWalker;
        if(!walker.active) {
            walker.target = (t == null) ? null : t.model;
            walker.trajectory = new List<Vector3>(new[] { position });
            walker.hasPath = true;
        }
    }

    public IEnumerator Finding(ObjectModel target, float nextTime = 0f) {
        // Waits frame by frame until canFind; a null target ends the coroutine without searching.
        while(!canFind) {
            yield return null;
        }
        if(target != null) {
            yield return TrajectoryTo(target.position, nextTime);
        }
    }

    public IEnumerator Finding(Vector3 targetPosition, float nextTime = 0f) {
        while(!canFind) {
            yield return null;
        }
        yield return TrajectoryTo(targetPosition, nextTime);
    }

    private IEnumerator TrajectoryTo(Vector3 targetPosition, float nextTime) {
        Path p = Seeker.StartPath(GetStart(targetPosition), targetPosition);
        float offset = AIGrid.Offset();
        // The request completes asynchronously, so this waits until it finishes or fails.
        while(p.CompleteState != PathCompleteState.Complete && p.CompleteState != PathCompleteState.Error) {
            yield return null;
        }
        // A discarded result leaves lastFinding unchanged, so another search may start at once.
        if(isDead || !active || p.error || p.vectorPath.Count == 0) {
            yield break;
        }
        lastFinding = Time.time + nextTime;
        if(path != null)
            path.Release(this);
        path = p;
        // trajectory is the path's own vectorPath list, changed in place; the claim stays held
        // until the next search or Stop/ClearPath releases it.
        path.Claim(this);
        trajectory = path.vectorPath;
        // Drops the start point and lowers the rest by the grid offset.
        trajectory.RemoveAt(0);
        for(int i = 0; i < trajectory.Count; i++)
            trajectory[i] -= Vector3.up * offset;
        // A path of one point leaves nothing to walk, so no node is reserved and nothing is sent.
        if(trajectory.Count > 0) {
            UpdateNode(transform.position);
            hasPath = true;
            WorldSync.SetTrajectory(uid, trajectory.ToArray());
        }
    }

    private Vector3 GetStart(Vector3 targetPosition) {
        // Fallbacks in order: here, the four neighbours, one unit toward the target, lastPosition
        // when the busy node is walkable, lastPosition, its neighbours, a point from
        // position.Random(2f); the current position is returned even if none is walkable.
        if(IsWalkable(position))
            return position;
        foreach(Vector3 dir in near) {
            if(IsWalkable(position + dir))
                return position + dir;
        }
        Vector3 delta = targetPosition - position;
        Vector3 next = position + delta.normalized;
        if(IsWalkable(next))
            return next;
        if(m_BusyNode != null && m_BusyNode.Walkable)
            return lastPosition;
        if(IsWalkable(lastPosition))
            return lastPosition;
        foreach(Vector3 dir in near) {
            if(IsWalkable(lastPosition + dir))
                return lastPosition + dir;
        }
        Vector3 rand = position.Random(2f);
        if(IsWalkable(rand))
            return rand;
        return position;
    }

    private bool IsWalkable(Vector3 point) {
        GraphNode node = AIGrid.GetNearest(point);
        Vector3 pos = (Vector3) node.position;
        // Requiring the same Area as lastPosition's node keeps the start on the region the walker
        // last stood in.
        return Vector3.Distance(pos, point) < nextDistance && node.Walkable && AIGrid.GetNearest(lastPosition).Area == node.Area;
    }

    public static void SetTrajectory(uint uid, Vector3[] trajectory) {
        try {
            ObjectData data = ObjectData.Get(uid);
            if(data != null) {
                // A null or empty array throws here; the catch keeps only the first failure in
                // exc, with details of the data and model.
                data.Move(trajectory[0]);
                if(data.model != null) {
                    AIWalker walker = data.model as AIWalker;
                    if(!walker.active) {
                        walker.trajectory = new List<Vector3>(trajectory);
                        walker.hasPath = true;
                    }
                }
            }
        }
        catch {
            if(exc == null) {
                ObjectData data = ObjectData.Get(uid);
                exc = new Exception("SetTrajectory error, is exist " + (data == null ? "false" : "true, id is " + data.id) + " model is " + (data != null && data.model) + " ,is trajectory null? " + (trajectory == null));
            }
        }
    }

    private Vector3 NextPosition() {
        if(hasPath) {
            if(trajectory == null || trajectory.Count == 0) {
                hasPath = false;
            }
        }
        if(!hasPath) {
            // With no path, steers at the target or one unit straight ahead.
            return (target != null) ? target.position : position + transform.forward;
        }
        // Pops reached waypoints but always keeps the last, updating the data position and
        // reserved node at each pop.
        while(trajectory.Count > 1) {
            if(Vector3.Distance(position, trajectory[0]) < nextDistance) {
                trajectory.RemoveAt(0);
                data.Move(position);
                UpdateNode(transform.position);
            }
            else break;
        }
        if(trajectory.Count == 1 && Vector3.Distance(position, trajectory[0]) < nextDistance) {
            if(target != null) {
                // With a 180-degree limit the angle test always passes, so only the raycast
                // decides; a clear line and under 2 units of height let the final waypoint become
                // the target's position.
                if(ClearToTarget(Vector3.Distance(trajectory[0], target.position), 180f)) {
                    float height = Mathf.Abs(target.position.y - position.y);
                    if(height < 2f && AIGrid.GetNearest(target.position).Walkable) {
                        trajectory[0] = target.position;
                    }
                }
            }
            // Rechecked after a possible swap, so the path ends only once the walker is within 1
            // unit of the final point.
            if(Vector3.Distance(position, trajectory[0]) < nextDistance) {
                hasPath = false;
            }
        }
        return trajectory[0];
    }

    public override void UpdateNode(Vector3 position) {
        // Inactive walkers reserve no nodes; the old node is freed before the new one is marked
        // unwalkable.
        if(!active) return;
        GraphNode node = AIGrid.GetNearest(position);
        if(node == null) return;
        lastPosition = position;
        SetNodesWalkable(true);
        m_BusyNode = node;
        SetNodesWalkable(false);
    }

    protected virtual bool ClearToTarget(float distance, float angle, bool isAttack = false) {
        if(target == null) return false;
        Vector3 dir = target.position - position;
        float a = Vector3.Angle(transform.forward, dir);
        if(a > angle) return false;
        // Casts from one unit above the walker towards the target over the given distance; any hit
        // on the AIGrid mask counts as blocked.
        return !Physics.Raycast(position + Vector3.up, dir, distance, (int) AIGrid.Mask(isAttack));
    }

    protected virtual void Update() {
        if(isDead) return;
        // The second argument is 1 while following a path and 0 otherwise.
        control.Move(NextPosition() - position, !hasPath ? 0 : 1);
    }

    public static Exception exc;

    public override void OnPush() {
        base.OnPush();
        // Clears the flag directly, without the synced Active path, then drops the pretender
        // registration.
        active = false;
        if(inPretenders)
            WorldSync.RemovePretender(uid, isDead);
        inPretenders = false;
    }
}

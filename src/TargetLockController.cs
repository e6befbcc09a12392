using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Locks the player's aim on a visible creature within the lock distance. Input sets the Wants
/// flags; Update acts on them and drops the lock once the target dies, leaves range or locking is
/// no longer allowed.
/// </summary>
public class TargetLockController
{
    /// <summary>
    /// Events start with empty handlers, so they can be raised without null checks.
    /// </summary>
    public event Action<LockState> OnLockStateChanged = (LockState state) => { };
    public event Action<Actor> OnLocked = (Actor actor) => { };
    public event Action<Actor> OnUnlocked = (Actor actor) => { };

    public bool WantsToToggleLock;
    public bool WantsToPickNextTarget;

    private readonly Transform _playerTransform;
    private readonly Stat _distance;
    private readonly Func<IEnumerable<Creature>> _visibleCreatures;
    private readonly Func<bool> _canLock;

    private Creature _target;

    public TargetLockController(Transform playerTransform, Stat distance, Func<IEnumerable<Creature>> visibleCreatures, Func<bool> canLock)
    {
        if (playerTransform == null)
        {
            throw new ArgumentException("Player transform is null in TargetLockController constructor");
        }
        if (distance == null)
        {
            throw new ArgumentException("TargetLockDistance is null in TargetLockController constructor");
        }
        if (visibleCreatures == null)
        {
            throw new ArgumentException("visibleCreatures delegate is null in TargetLockController constructor");
        }
        if (canLock == null)
        {
            throw new ArgumentException("canLock delegate is null in TargetLockController constructor");
        }

        _playerTransform = playerTransform;
        _distance = distance;
        _visibleCreatures = visibleCreatures;
        _canLock = canLock;
    }

    public bool LockedOn
    {
        get { return _target != null; }
    }

    /// <summary>
    /// Horizontal direction from the player to the target.
    /// </summary>
    public Vector3 LockDirection
    {
        get
        {
            if (_target == null)
            {
                // With no target, the player's facing is returned.
                return _playerTransform.forward;
            }
            Vector3 direction = _target.position - _playerTransform.position;
            // Height is dropped but the vector is not normalized; its length is the horizontal
            // distance, e.g. a target 3 right and 4 ahead gives length 5.
            direction.y = 0f;
            return direction;
        }
    }

    /// <summary>
    /// Aim point on the target, one unit above its origin.
    /// </summary>
    public Vector3 LockPosition
    {
        get { return _target == null ? _playerTransform.position : _target.position + Vector3.up; }
    }

    public void Update(float deltaTime)
    {
        // A stale lock is dropped before input is read, so a toggle in the same update starts a
        // new lock instead of releasing.
        if (_target != null && !IsLockable(_target))
        {
            SetTarget(null);
        }

        if (WantsToToggleLock)
        {
            // Toggle locks the nearest candidate or releases; with no candidates it stays
            // unlocked.
            SetTarget(_target == null ? Candidates().FirstOrDefault() : null);
        }
        else if (WantsToPickNextTarget && _target != null)
        {
            // Targets are ordered by distance; the next one after the current wraps to the nearest.
            var candidates = Candidates().ToList();
            // If the current target is no longer visible, IndexOf gives -1 and the pick is the
            // nearest candidate.
            int index = candidates.IndexOf(_target);
            // When the current target is the only candidate, SetTarget sees no change and raises
            // nothing.
            if (candidates.Count > 0)
            {
                SetTarget(candidates[(index + 1) % candidates.Count]);
            }
        }

        // Requests are cleared every update, so one that could not be served is lost, not queued.
        WantsToToggleLock = false;
        WantsToPickNextTarget = false;
    }

    private IEnumerable<Creature> Candidates()
    {
        return _visibleCreatures()
            .Where(IsLockable)
            .OrderBy(c => Vector3.Distance(c.position, _playerTransform.position));
    }

    private bool IsLockable(Creature creature)
    {
        // A creature exactly at the lock distance still counts. When _canLock returns false
        // nothing is lockable, and the current lock drops on the next update.
        return creature != null
            && !creature.isDead
            && !creature.inPool
            && creature.gameObject.activeInHierarchy
            && _canLock()
            && Vector3.Distance(creature.position, _playerTransform.position) <= _distance.value;
    }

    private void SetTarget(Creature target)
    {
        // Setting the same target again raises no events.
        if (target == _target)
        {
            return;
        }

        Creature previous = _target;
        _target = target;

        // Events fire in order: unlock of the old target, lock of the new one, then a single state
        // change.
        if (previous != null)
        {
            OnUnlocked(previous);
        }
        if (target != null)
        {
            OnLocked(target);
        }

        if (previous != null && target != null)
        {
            OnLockStateChanged(LockState.TargetChanged);
        }
        else
        {
            OnLockStateChanged(target != null ? LockState.Locked : LockState.Unlocked);
        }
    }
}

/*
 * A building-like object, tied by two ropes, that moves toward an object it follows each frame and
 * stops when it gets close. The target is given as an object uid and resolved through ObjectData.
 * It is resolved again whenever the model disappears, returns to the pool or is deactivated.
 * Attaching or detaching also switches the upgrade level and removes the object from, or adds it
 * to, the wild map.
 */
using NetStructures;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreatureDirectFollower : Building
{
    [SerializeField]
    private FollowerRope m_RightRope;
    [SerializeField]
    private FollowerRope m_LeftRope;

    private Control m_FollowerControl;
    private uint m_FollowTargetUid;

    private ObjectModel m_FollowTarget;

    [SerializeField] private float m_FullSpeedDistance = 4f;
    [SerializeField] private float m_FullStopDistance = 2f;

    private Control FollowerControl
    {
        get { return m_FollowerControl ?? (m_FollowerControl = GetComponent<Control>()); }
    }

    public bool IsTragetInPool
    {
        get
        {
            // True only when a target model is known but pooled or inactive, which makes Update
            // look it up again.
            return m_FollowTarget != null && (m_FollowTarget.inPool || !m_FollowTarget.gameObject.activeSelf);
        }
    }

    public void SetFollowTarget(uint uid)
    {
        m_FollowTargetUid = uid;
        UpdateFollowTarget();
    }

    private void UpdateFollowTarget()
    {
        var hasTarget = m_FollowTargetUid != 0u;
        var targetData = hasTarget ? ObjectData.Get(m_FollowTargetUid) : null;
        m_FollowTarget = targetData != null ? targetData.model : null;
        var target = m_FollowTarget != null ? m_FollowTarget.transform : null;

        m_RightRope.SetEndTransform(target);
        m_LeftRope.SetEndTransform(target);

        // Upgrade level 1 with a target, 2 without one.
        Upgrade(hasTarget ? 1 : 2, false);

        if (!hasTarget)
        {
            Singleton<WildMap.MapController>.GetInstance().AddBuilding(uid);
        }
        else
        {
            Singleton<WildMap.MapController>.GetInstance().RemoveBuilding(uid);
        }
    }

    public override void Load(ObjectData data)
    {
        base.Load(data);

        StartCoroutine(DelayerLoad());
    }

    private IEnumerator DelayerLoad()
    {
        while (World.current.state != WorldState.ReadyAndLoaded)
        {
            yield return null;
        }

        // Waits for the world to finish loading, then one more second, before asking the manager
        // which creature this follower belongs to.
        yield return YieldContainer.Get(1f);

        var target = DomesticateCreaturesManager.GetInstance().GetFollowerTarget(uid);
        SetFollowTarget(target);
    }

    protected void Update()
    {
        if (m_FollowTargetUid <= 0)
        {
            return;
        }

        if (m_FollowTarget == null || IsTragetInPool)
        {
            UpdateFollowTarget();
        }

        if (m_FollowTarget == null)
        {
            return;
        }

        Vector3 delta = m_FollowTarget.position - transform.position;
        Vector3 direction = delta.normalized;
        var distance = delta.magnitude;
        // Intensity ramps linearly between the stop and full-speed distances. With 2 and 4, a
        // distance of 3 gives 0.5, 2 or less gives 0, and 4 or more gives 1.
        var intensity = Mathf.Clamp01((distance - m_FullStopDistance) / (m_FullSpeedDistance - m_FullStopDistance));

        FollowerControl.Move(direction, intensity);

        // Writes the moved position back into the object data.
        data.Move(position);
    }
    
}

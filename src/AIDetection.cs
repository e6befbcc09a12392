/*
 * Tracks attractors that enter a sphere trigger and reports which of them count as visible
 * targets. Awake sets the trigger radius to a fixed maximum. OnTriggerEnter adds each eligible
 * attractor, found on the collider or its parents, to a list without duplicates, and OnTriggerExit
 * removes it. Visibility is checked again each time VisibleTargetsDistanceOrdered is enumerated:
 * the target must still be eligible, must lie within the radius the attractor reports for this
 * detector's type and owner id, and must not carry the hidden-player tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(SphereCollider))]
public class AIDetection : MonoBehaviour
{


    #region Fields

    /// <summary>
    /// An attractor must enter this trigger before it is listed, so a larger radius reported by an
    /// attractor is still capped at this value.
    /// </summary>
    public const float c_detectionMaxRadius = 50;

    private SphereCollider m_sphereCollider;
    private List<Attractor> m_attractorsInDetectionTrigger = new List<Attractor>();


    private ObjectModel model;
    [SerializeField]
    private AIDetectionType Type;


    #endregion

    #region Properties
    private ObjectModel Model
    {
        get
        {
            // Found on first use and cached; the search checks this object first, then its
            // ancestors, then its descendants.
            return this.model ?? (this.model = ComponentHelper.FindComponentInGameObject<ObjectModel>(this.gameObject, ComponentHelper.SeekPriority.Parent));
        }
    }

    private SphereCollider SphereCollider
    {
        get
        {
            return this.m_sphereCollider ?? (this.m_sphereCollider = this.GetComponent<SphereCollider>());
        }
    }

    public IEnumerable<Attractor> VisibleTargetsDistanceOrdered
    {
        get
        {
            // The query is deferred, so visibility and order are worked out again on every
            // enumeration. Squared distance sorts the same as distance without taking a square
            // root.
            return 
                from i in this.m_attractorsInDetectionTrigger
                where this.IsAttractorVisible(i)
                orderby (i.transform.position - this.transform.position).sqrMagnitude
                select i;
        }
    }
    #endregion



    #region Methods

    public void AddAttractorToDetection(Attractor attractor)
    {
        if (!EligibleTarget(attractor))
        {
            return;
        }

        // One attractor can own several colliders, and each one raises OnTriggerEnter, so the list
        // is checked for duplicates.
        if (!this.m_attractorsInDetectionTrigger.Contains(attractor))
        {
            this.m_attractorsInDetectionTrigger.Add(attractor);
        }
    }
    
    #endregion



    #region UnityMethods

    private void Awake()
    {
        this.SphereCollider.radius = c_detectionMaxRadius;
    }

    private void OnTriggerEnter(Collider target)
    {
        var targetAttractor = target.GetComponentInParent<Attractor>();
        AddAttractorToDetection(targetAttractor);
    }

    private void OnTriggerExit(Collider target)
    {
        var targetAttractor = target.GetComponentInParent<Attractor>();

        if (targetAttractor != null && this.m_attractorsInDetectionTrigger.Contains(targetAttractor))
        {
            this.m_attractorsInDetectionTrigger.Remove(targetAttractor);
        }
    }

    #endregion


    private bool EligibleTarget(Attractor target)
    {
        if (target == null)
        {
            return false;
        }
        
        // ObjectModel is looked up only on the attractor's own object, not on its parents.
        var targetModel = target.GetComponent<ObjectModel>();
        
        return targetModel != null && !targetModel.isDead && targetModel.gameObject.activeInHierarchy;
    }

    public bool IsAttractorVisible(Attractor target)
    {
        if (!EligibleTarget(target))
        {
            return false;
        }
        var detectionRadius = target.GetRadiusForEnemy( Type, Model.id);
        // Both sides are compared squared. For example, a radius of 5 gives 25, so a target 4
        // units away (16) is visible and one exactly 5 units away (25) is not.
        var targetDistanceSqrd = Math.Pow(detectionRadius, 2);

        var actualSqrDistance = (target.transform.position - this.transform.position).sqrMagnitude;

        return actualSqrDistance < targetDistanceSqrd && !target.CompareTag("HidedPlayer");

    }

    void OnDrawGizmosSelected()
    {
        foreach (var attractor in m_attractorsInDetectionTrigger)
        {
			// Drawn in the editor only while the object is selected: blue for a visible target,
			// gray for one that is in the trigger but not visible.
			UnityEngine.Gizmos.color = IsAttractorVisible(attractor) ? Color.blue : Color.gray;
			UnityEngine.Gizmos.DrawLine(transform.position, attractor.transform.position);
		}
        
    }
}

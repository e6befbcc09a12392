/*
 * Tracks the enemy-layer creatures within vision radius of the local player. FixedUpdate rebuilds
 * the list from a physics overlap sphere every 0.1 seconds of fixed time. The Updating coroutine
 * prunes dead or pooled entries each frame. Both paths add a dead creature's experience to Hunt
 * and then call CheckBattle, which switches battle music on and off. On a non-local player the
 * coroutine ends early and the component disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerDetection : MonoBehaviour
{
    private const float DETECTION_MAX_RADIUS = 20.0f;
    private const float UPDATE_RATE = 0.1f;

    /// <summary>
    /// Awake also copies this value into the SphereCollider radius; the inspector caps it at 20.
    /// </summary>
    [SerializeField]
    [Range(1, DETECTION_MAX_RADIUS)]
    private float m_VisionRadius = 10.0f;

    private float currentTimePassed = 0;
    private int layerMask;
    private Player m_Player;
    /// <summary>
    /// Remembers whether battle music is playing, so PlayBattle and StopBattle run only on
    /// transitions.
    /// </summary>
    private bool isBattle = false;
            
    private List<Creature> m_CurrentVisibleCreatures = new List<Creature>();

    /// <summary>
    /// Filters lazily on every enumeration and checks distance again, since the list is only
    /// rebuilt every 0.1 seconds.
    /// </summary>
    public IEnumerable<Creature> CurrentVisibleCreatures
    {
        get
        {
            return m_CurrentVisibleCreatures.Where((Creature c)=>
                                                   {
                                                       return c != null && c.gameObject.activeInHierarchy && !c.inPool && !c.isDead && IsVisible(c);
                                                   });
        }
    }

    private Player Player
    {
        get
        {
            return m_Player ?? (m_Player = GetComponentInParent<Player>());
        }
    }

    private void Awake()
    {
        GetComponent<SphereCollider>().radius = m_VisionRadius;
        layerMask = LayerMask.GetMask("Enemy");
    }
    void OnEnable()
    {
        StartCoroutine(Updating());
    }
    
    private IEnumerator Updating()
    {
        yield return YieldContainer.Get(UPDATE_RATE);
        if (!Player.isLocal)
        {
            yield break;
        }
        while (enabled)
        {
            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // element into slot i.
            for (int i = 0; i < m_CurrentVisibleCreatures.Count;)
            {
                // A dead creature's experience value goes to Hunt before the creature is dropped
                // from the list.
                if (m_CurrentVisibleCreatures[i].isDead)
                {
                    var exp = Player.experiences[ExperienceType.Hunt];

                    exp.value += m_CurrentVisibleCreatures[i].experience.value;
                }
                     
                if (m_CurrentVisibleCreatures[i].isDead || m_CurrentVisibleCreatures[i].inPool)
                {
                    m_CurrentVisibleCreatures.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            CheckBattle();

            yield return null;
        }
    }

    /// <summary>
    /// Music starts as soon as any tracked creature is in battle. It stops only when the list is
    /// empty, so visible creatures that are not fighting leave it playing.
    /// </summary>
    private void CheckBattle()
    {
        foreach (var creature in m_CurrentVisibleCreatures)
        {
            if (creature.InBattle())
            {
                if (!isBattle)
                {
                    isBattle = true;
                    BackgroundSound.instance.PlayBattle();
                }
                return;
            }
        }
        if (m_CurrentVisibleCreatures.Count == 0 && isBattle)
        {
            isBattle = false;
            BackgroundSound.instance.StopBattle();
        }
    }

    private bool IsVisible(Creature creature)
    {
        if (creature == null) return false;
        // Compares squared distances to avoid a square root; a radius of 10 compares against 100.
        float squaredDistance = (creature.position - transform.position).sqrMagnitude;
        
        return squaredDistance <= m_VisionRadius * m_VisionRadius;
    }

    private void FixedUpdate()
    {
        CheckCreaturesPeriodicly();
    }

    private void CheckCreaturesPeriodicly()
    {
        if (!Player.isLocal)
        {
            enabled = false;
            return;
        }
        // Subtracting rather than zeroing keeps the leftover time; with a 0.02 fixed step this
        // fires about every fifth step.
        currentTimePassed += Time.fixedDeltaTime;

        if (currentTimePassed >= UPDATE_RATE)
        {
            currentTimePassed -= UPDATE_RATE;
            CheckCurrentVisibleCreaturesViaSphere();
        }
    }

    private void CheckCurrentVisibleCreaturesViaSphere()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, m_VisionRadius, layerMask);
        // Dead creatures earn their experience here, before Clear, because AddCreature rejects
        // them and the rebuilt list would lose them.
        foreach (var tracked in m_CurrentVisibleCreatures)
        {
            if (tracked.isDead)
            {
                var exp = Player.experiences[ExperienceType.Hunt];

                exp.value += tracked.experience.value;
            }
        }
        m_CurrentVisibleCreatures.Clear();
        
        foreach (Collider collider in hitColliders)
        {
            // A collider without a Creature gives null, which IsVisible rejects before any member
            // is read.
            Creature creature = collider.GetComponent<Creature>();
            AddCreature(creature);
        }
        CheckBattle();
    }

    /// <summary>
    /// Each successful add also calls MindSystem.Creature, and this happens for every visible
    /// creature on every rebuild.
    /// </summary>
    public void AddCreature(Creature creature)
    {
        if (IsVisible(creature) && !creature.isDead && !creature.inPool)
        {
            MindSystem.Creature(creature.id, Player);
            m_CurrentVisibleCreatures.Add(creature);
        }
    }
}

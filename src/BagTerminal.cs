/*
 * Terminal that opens a Bag when a player uses it within reach. Use plays the Open animation and
 * sound once, then the OpenBag coroutine drops loot, stops the rim lights, reports the use through
 * WorldSync and makes the bag disappear. The static BagUse applies a use to the bag with a given
 * uid. It lowers the stored data health and, if a model is loaded, the bag component's health as
 * well. Health below 2 marks a bag as used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Bag))]
public class BagTerminal : Terminal
{
    public Animator m_animator;

    private Bag m_bag;
    private float m_animLength;
    /// <summary>
    /// Set on the first use so repeated Use calls don't start OpenBag again; cleared in OnEnable.
    /// </summary>
    private bool m_opening;

    private void Awake()
    {
        m_animator = GetComponent<Animator>();
        m_bag = GetComponent<Bag>();
    }

    public override void Start()
    {
        base.Start();

        m_Sound = GetComponent<Sound>();
        if (!m_Sound)
        {
            m_Sound = gameObject.AddComponent<Sound>();
        }

        m_animLength = GetAnimLength("Take 001");

        // A bag spawned already used starts in the open pose.
        if (m_bag.health.value < 2)
        {
            m_animator.SetTrigger("Open");
        }
    }

    private void OnEnable()
    {
        m_opening = false;
    }

    protected override void ActivateActive()
    {
        State = TerminalState.NonActive;
        Perform();
    }

    public override void ActivateNonActive()
    { 
        
    }

    public override bool Use(Player sender)
    {
        if (Vector3.Distance(sender.transform.position, gameObject.transform.position) <= usableDistance)
        {
            m_Player = sender;

            if (m_bag.health.value > 1)
            {
                if (!m_opening)
                {
                    m_opening = true;

                    m_animator.SetTrigger("Open");

                    if (m_bag.id != "ShelterResidues")
                    {
                        BackgroundSound.instance.PlaySound("BagOpen", 0);
                    }
                    else
                    {
                        m_Sound.Play("ShelterResidues", 10, true);
                    }

                    StartCoroutine(OpenBag());
                }
            }

            // Perform runs for any in-range use, even when the bag is empty or already opening.
            return Perform();
        }
        else
        {
            return false;
        }
    }

    public static void BagUse(uint uid)
    {
        var data = ObjectData.Get(uid);
        if (data == null)
        {
            return;
        }

        // Stored data health drops even when no model is loaded, so the object's data still
        // reflects the use.
        data.health -= 1;

        if (data.model == null)
        {
            return;
        }

        var bag = data.model.GetComponent<BagTerminal>();
        if (bag != null)
        {
            bag.State = TerminalState.NonActive;

            bag.m_bag.health.value -= 1;

            // A used bag (health below 2) shows the open pose, as on the client that opened it.
            if (bag.m_bag.health.value < 2)
            {
                bag.m_animator.SetTrigger("Open");
            }

            bag.m_bag.StopRimLightning();
        }
    }

    IEnumerator OpenBag()
    {
        if (m_bag.id == "ShelterResidues")
        {
            yield return new WaitForSeconds(0.5f);
        }

        m_bag.CalculateLoot();
        m_bag.StopRimLightning();
        WorldSync.BagUse(m_bag.uid);
        m_bag.Dissapear();

        yield break;
    }

    /// <summary>
    /// Returns the length of the last clip with a matching name, or 0 if none matches.
    /// </summary>
    private float GetAnimLength(string animName)
    {
        float time = 0;
        RuntimeAnimatorController ac = m_animator.runtimeAnimatorController;
        for (int i = 0; i < ac.animationClips.Length; i++)
        {
            if (ac.animationClips[i].name == animName)
            {
                time = ac.animationClips[i].length;
            }
        }
        return time;
    }
} 

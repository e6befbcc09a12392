/*
 * Kills each enabled crab after a random delay. OnEnable starts KillCrab, which disables the box
 * collider and calls Die until isDead is set. Die swaps the skinned mesh for a child particle
 * burst before the base death, and OnPush shows the mesh again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrabDeath : Creature
{
    public override void OnEnable()
    {
        StartCoroutine(KillCrab());
        base.OnEnable();

        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("Awake");
        }
    }
    IEnumerator KillCrab()
    {
        // The int overload of Random.Range excludes its maximum, so the wait is a whole number of
        // seconds from 30 to 39.
        yield return new WaitForSeconds(Random.Range(30, 40));
        while (!isDead)
        {
            BoxCollider box = GetComponent<BoxCollider>();
            if (box != null)
            {
                box.enabled = false;
            }
            Die();
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

    }

    public override void Die()
    {
        GetComponentInChildren<ParticleSystem>().Play();
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
        base.Die();
        ragdoll.Active(false);
    }

    public override void OnPush()
    {
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
        base.OnPush();
    }
}

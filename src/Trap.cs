/*
 * A trap that arms a few seconds after construction, or at once on load, and strikes the first
 * living actor to enter its trigger. The armed state is the component's enabled flag, together
 * with a rim-light glow on each non-particle renderer. A strike disarms the trap, applies its
 * effect to the target and plays the attack. It then waits for the disappearing routine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap : Buildable
{
    public bool hasParticles = false;

    private float activationTime = 3f;
    private float disappearingTime = 2f;
    private Color shiningColor = new Color(0.5f, 0f, 0f, 0f);
    private List<RimLightShining> shinings;

    protected override void Awake()
    {
        base.Awake();

        shinings = new List<RimLightShining>();

        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        foreach (var renderer in renderers)
        {
            // Renderers on objects whose name contains "Particle" get no glow.
            if (renderer.gameObject.name.Contains("Particle"))
            { 
                continue;
            }
            shinings.Add(renderer.gameObject.AddComponent<RimLightShining>());
        }

        foreach (var shining in shinings)
        {
            shining.color = shiningColor;
        }
    }

    private void Active(bool active)
    {
        // Clears isDead on every switch; Attacking sets it again right after disarming.
        isDead = false;

        foreach (var shining in shinings)
        {
            if (active)
            {
                shining.Play();
            }
            else
            {
                shining.Stop();
            }
        }

        enabled = active;
    }

    public override void Load(ObjectData data)
    {
        base.Load(data);

        Active(true);
    }

    public override void Prepare(int level)
    {
        base.Prepare(level);

        // Previews stay disabled, so they cannot trigger while being placed.
        enabled = false;
    }

    protected override void Constructed()
    {
        base.Constructed();

        StartCoroutine(Activation());
    }

    private IEnumerator Activation()
    {
        yield return new WaitForSeconds(activationTime);

        Active(true);

        if (hasParticles == true)
        {
            transform.Find("IdleParticle").GetComponent<ParticleSystem>().Play();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Actor target = other.GetComponent<Actor>();

        if (!enabled || target == null || target.isDead)
        {
            return;
        }

        if (target.name != null && target.name == "Rabbit" )
        {
            // Counted only once the armed trap actually strikes a living rabbit.
            SteamAchievements.RabbitsKilledWithTrap++;
        }
       
        // Disarming first makes any later trigger entry return at the enabled check, so one trap
        // hits one target.
        Active(false);

        target.AddEffect(id, true);
        StartCoroutine(Attacking());
    }

    private IEnumerator Attacking()
    {
        isDead = true;
        current.SetTrigger("Attack");
        sound.Play(SoundType.Attack, 10f);

        if (hasParticles == true)
        {
            transform.Find("AttackParticle").GetComponent<ParticleSystem>().Play();
        }

        // Waits one length of the current animator state, then the fixed disappearing time.
        yield return new WaitForSeconds(current.GetCurrentAnimatorStateInfo(0).length);
        yield return Disappearing(disappearingTime);
    }

    public override void OnPush()
    {
        base.OnPush();

        // The collider radius is reset to 0.75 each time the trap goes back to the pool.
        GetComponent<CapsuleCollider>().radius = 0.75f;
    }
}

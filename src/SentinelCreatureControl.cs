/*
 * Plays the sentinel's animations, sounds and particles for attacks, blob throws, summons, pain
 * and death, and locks attacking while each one runs. The death path spawns a ghoul, shrinks the
 * sentinel, then calls the creature's Die and stops its particles.
 */
using System.Collections;
using UnityEngine;

public class SentinelCreatureControl : CreatureControl
{
    public GameObject Ghoul;
    public Transform RightArm;
    public Transform LefttArm;
    public ParticleSystem GroundSlam, Electricity, DeathParticle, Summon;
    CameraShake _camShake;
    Coroutine coroutineCameraShake;
    Coroutine coroutineChangeColor;

    /// <summary>
    /// The camera shake component is looked up once from the main camera rig and cached.
    /// </summary>
    CameraShake camShake
    {
        get
        {
            if (_camShake == null)
            {
                _camShake = CameraMovement.instance.gameObject.GetComponent<CameraShake>();
            }
            return _camShake;
        }
    }

    float Countdown, CameraShakeOff;
    /// <summary>
    /// Motion state is zeroed whenever the object is re-enabled, so a reused object starts still.
    /// </summary>
    void OnEnable()
    {
        rotationVelocityX = 0f;
        rotationVelocityY = 0f;
        rotation = 0f;
        velocity = Vector3.zero;
        acceleration = Vector3.zero;
        isSptint = false;
    }

    public override void Attack()
    {
        creature.sound.Play(SoundType.Attack);

        canAttack["Attack"] = false;
        isSptint = true;
        animator.SetTrigger("Attack");
    }
    void ArmParticle()
    {
        // AttackVariant below 0.5 spawns the slam at the right arm, otherwise at the left.
        float variant = animator.GetFloat("AttackVariant");
        if (variant < 0.5f)
        {
            Instantiate(GroundSlam, RightArm.position, GroundSlam.transform.rotation);
        } else
        {
            Instantiate(GroundSlam, LefttArm.position, GroundSlam.transform.rotation);
        }
        creature.sound.Play(SoundType.Skill_3);
    }

    public void SentinelBlob()
    {
        creature.sound.Play(SoundType.Skill_2);
        canAttack["Attack"] = false;
        animatorSetTrigger("Throw");
    }
    public void SentinelSummon()
    {
        creature.sound.Play(SoundType.Skill_1);
        Summon.Play();
        canAttack["Attack"] = false;
        animatorSetTrigger("Summon");
    }
    public void SentinelPain()
    {
        creature.sound.Play(SoundType.Pain);
        Electricity.Play();
        isSptint = true;
        canAttack["Attack"] = false;
        animatorSetTrigger("Pain");
    }
    public void SentinelDie()
    {
        creature.sound.Play(SoundType.Pain);
        StartCoroutine(ChangeToGhoul());
        DeathParticle.Play(true);
        isSptint = true;
        canAttack["Attack"] = false;
        canMove["Attack"] = false;
        animatorSetTrigger("Die");
    }
    private IEnumerator ChangeToGhoul()
    {
        // Scale shrinks from 1 toward 0.4 at 0.2 per second, which takes about 3 s, before Die is
        // called.
        var ghoul = Instantiate(Ghoul, this.transform.position, this.transform.rotation);
        var scale = 0f;
        while (scale < 0.6f)
        {
            this.transform.localScale = new Vector3(1-scale, 1-scale, 1-scale);
            scale += Time.deltaTime / 5;
            yield return new WaitForEndOfFrame();
        }
        creature.Die();
        var particles = GetComponentsInChildren<ParticleSystem>();
        foreach(var i in particles)
        {
            i.Stop();
        }
        yield return new WaitForEndOfFrame();

    }


}

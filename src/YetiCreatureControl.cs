/*
 * Plays the yeti's three skills on its controller: jump, roar and power-up. Each one blocks the
 * "Attack" entry and zeroes the rotation state, and coroutines hold the facing, move the body,
 * tint the material and shake the camera. The camera shake is looked up lazily, and it fires only
 * when the yeti is within 40 units of the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YetiCreatureControl : CreatureControl
{
    Coroutine coroutineCameraShake;
    Coroutine coroutineChangeColor;

    float Countdown;
    float CameraShakeOff;

    CameraShake _camShake;

    /// <summary>
    /// Fetched once from the CameraMovement instance and then cached.
    /// </summary>
    private CameraShake camShake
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

    /// <summary>
    /// Clears the motion state left over from any earlier use, so a re-enabled yeti starts out
    /// still.
    /// </summary>
    void OnEnable()
    {
        rotationVelocityX = 0;
        rotationVelocityY = 0;
        rotation = 0;
        velocity = Vector3.zero;
        acceleration = Vector3.zero;
        isSptint = false;
    }

    /// <summary>
    /// Turns to face the target at once. The leap itself starts 0.2 s later in InstMoveTowards,
    /// which suits the animation trigger set first.
    /// </summary>
    public void YetiJump(Vector3 target)
    {
        animator.SetTrigger("YetiJump");

        creature.sound.Play(SoundType.Skill_1, 20f);

        transform.forward = target - creature.position;
        rotationVelocityX = 0;
        rotationVelocityY = 0;
        rotation = 0;

        animator.SetFloat("Rotation", rotation);
        canAttack["Attack"] = false;

        StartCoroutine(InstMoveTowards(target));
    }

    /// <summary>
    /// The roar sounds and the camera shake come 1 s in, through the WaitForSeconds coroutine,
    /// while the facing stays locked for 2.5 s.
    /// </summary>
    public void YetiRoar()
    {
        animator.SetTrigger("YetiRoar");
        rotationVelocityX = 0;
        rotationVelocityY = 0;
        rotation = 0;
        animator.SetFloat("Rotation", rotation);
        canAttack["Attack"] = false;

        StartCoroutine(WaitForSeconds(1.0f));
        StartCoroutine(DontRotate(2.5f));
    }

    public void YetiPowerUp()
    {
        animator.SetTrigger("YetiPowerUp");
        creature.sound.Play(SoundType.Skill_5, 20f);
        canAttack["Attack"] = false;

        // Stopping the previous tint first keeps only one ChangeColor running, so repeated
        // power-ups restart the fade and do not fight over the colour.
        if(coroutineChangeColor != null)
        {
            StopCoroutine(coroutineChangeColor);
        }
        coroutineChangeColor = StartCoroutine(ChangeColor());

        StartCoroutine(DontRotate(1.5f));
    }


    /// <summary>
    /// Green and blue fall by 0.01 per frame from 1 to 0.5, which takes about 50 frames. The tint
    /// then holds for 6 s and fades back up over about 50 frames. Unity's Color comparison is
    /// approximate, so the float steps still match the end values.
    /// </summary>
    IEnumerator ChangeColor()
    {
        Renderer yetiMaterial = GetComponentInChildren<Renderer>();
        Countdown = 0;
        yetiMaterial.material.color = new Color(1, 1, 1);

        while (yetiMaterial.material.color != new Color(1, 0.5f, 0.5f))
        {
            animator.SetFloat("Rotation", rotation);
            yetiMaterial.material.color = new Color(1, yetiMaterial.material.color.g - 0.01f, yetiMaterial.material.color.b - 0.01f);
            Countdown += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(6f);

        Countdown = 0;
        while (yetiMaterial.material.color != new Color(1, 1, 1))
        {
            yetiMaterial.material.color = new Color(1, yetiMaterial.material.color.g + 0.01f, yetiMaterial.material.color.b + 0.01f);
            Countdown += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Stores the facing at the start and writes it back every frame for the given seconds, which
    /// cancels any turn made by other movement code.
    /// </summary>
    IEnumerator DontRotate(float Seconds)
    {
        var pos = gameObject.transform.forward;
        // Its own counter: ChangeColor runs alongside and resets and advances Countdown.
        float countdown = 0;

        while (countdown < Seconds)
        {
            rotationVelocityX = 0;
            rotationVelocityY = 0;
            rotation = 0;
            gameObject.transform.forward = pos;
            countdown += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator WaitForSeconds(float time)
    {
        yield return new WaitForSeconds(time);

        creature.sound.Play(SoundType.Skill_4, 20f);
        creature.sound.Play(SoundType.Skill_3, 20f);

        if (Vector3.Distance(transform.position, camShake.transform.position) < 40)
        {
            camShake.Enable(1.0f, 4.0f);
        }
    }

    /// <summary>
    /// Leaps along a straight line for 0.8 s, facing the target each frame. The shake, the landing
    /// sound and the child particle system fire after the move.
    /// </summary>
    IEnumerator InstMoveTowards (Vector3 target)
    {
        yield return new WaitForSeconds(0.2f);

        float elapsedTime = 0;
        Vector3 startingPos = transform.position;

        while (elapsedTime < 0.8f)
        {
            transform.forward = target - creature.position;
            rotationVelocityX = 0;
            rotationVelocityY = 0;
            rotation = 0;
            animator.SetFloat("Rotation", rotation);
            transform.position = Vector3.Lerp(startingPos, target, (elapsedTime / 0.8f));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (Vector3.Distance(transform.position, camShake.transform.position) < 40)
        {
            camShake.Enable(1.0f, 0.5f);
        }

        creature.sound.Play(SoundType.Skill_2, 20f);
        GetComponentInChildren<ParticleSystem>().Play(true);
    }

}

/*
 * Plays the hub mutant's blob animation. HubMutantBlob switches off the Attack flag, fires the
 * Throw or Put trigger and starts TriggerBlobAnimaiton. That coroutine holds AnimIsRunning true on
 * the creature for two phases of about 0.8 s each, turning toward the target every frame. Between
 * the phases it shows a copy of the child static blob that moves from the rib to the arm.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HubMutantCreatureControl : CreatureControl
{
    private HubMutantCreature HMcreature;
    public Transform Arm;
    public Transform Rib;
    public float animLength = 0f;
    float Countdown = 0;
    GameObject blob;

    CameraShake _camShake;
    /// <summary>
    /// Looked up from CameraMovement.instance on first use and cached afterwards.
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

    float CameraShakeOff = 0;

    private void OnEnable()
    {
        // The child HubMutantBlobStaticScript object is kept as the template for the blob copies.
        blob = GetComponentInChildren<HubMutantBlobStaticScript>().gameObject;
        HMcreature = GetComponent<HubMutantCreature>();
        rotationVelocityX = 0f;
        rotationVelocityY = 0f;
        rotation = 0f;
        velocity = Vector3.zero;
        acceleration = Vector3.zero;
        isSptint = false;
    }
    public void HubMutantBlob(bool canSeeTarget)
    {
        canAttack["Attack"] = false;
        if (canSeeTarget)
        {
            animatorSetTrigger("Throw");
            animLength = animator.GetCurrentAnimatorStateInfo(0).length;
            StartCoroutine(TriggerBlobAnimaiton(animLength, canSeeTarget));
        }
        else
        {
            animatorSetTrigger("Put");
            animLength = animator.GetCurrentAnimatorStateInfo(0).length;
            StartCoroutine(TriggerBlobAnimaiton(animLength, canSeeTarget));
        }

    }

    public IEnumerator TriggerBlobAnimaiton(float time, bool canSeeTarget)
    {
        HMcreature.AnimIsRunning = true;
        Countdown = 0;
        // Countdown accumulates frame time, so each phase ends on the first frame past 0.8 s.
        while (Countdown <= 0.8f)
        {
            ObjectModel target = HMcreature.target;
            if (target != null)
                transform.forward = target.position - transform.position;

            Countdown += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The copy starts under Rib, and SetParent with true keeps its world pose when it moves to
        // Arm.
        GameObject blobCopy = Instantiate(blob, Rib);
        creature.sound.Play(SoundType.Skill_1, 10);
        // Growth runs on the template blob, not on the spawned blobCopy.
        blob.GetComponent<HubMutantBlobStaticScript>().StartCoroutine(blob.GetComponent<HubMutantBlobStaticScript>().BlobGrowth());
        blobCopy.transform.SetParent(Arm, true);
        Countdown = 0;
        while (Countdown <= 0.8f)
        {
            ObjectModel target = HMcreature.target;
            if (target != null)
                transform.forward = target.position - transform.position;

            Countdown += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (canSeeTarget)
        {
            creature.sound.Play(SoundType.Skill_2, 10);
        }
        else
        {
            creature.sound.Play(SoundType.Skill_3, 10);
        }
        // A zero delay removes the copy at the end of this frame. Clearing AnimIsRunning then lets
        // the hunting state use the skill again.
        Destroy(blobCopy, 0);
        HMcreature.AnimIsRunning = false;
        yield return new WaitForEndOfFrame();
    }
}

/*
 * Runs a blob that applies an effect to players inside its trigger, whether it is launched or left
 * in place. Awake caches components and schedules destruction after five seconds. SetTarget
 * launches the blob on a nearly flat arc computed by CalcTrajectoryAngle. Trigger enter and exit
 * add and finish effectId on Player-tagged actors. BlobDestruction finishes every tracked effect,
 * plays the death particle and sound, and removes the object three seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class SentinelBlobScript : MonoBehaviour
{
    [SerializeField]
    float projSpeed = 11;
    Rigidbody thisRB; //현재 투사체의 강체

    public ParticleSystem StartParticle;
    public ParticleSystem DeathParticle;
    float cooldown;
    Vector3 StartPos;
    bool isFlying;
    bool blobDestroyed;

    public bool isClient;
    public uint uid;
    public string effectId;
    Collider coll;

    Sound sound;
    List<Actor> effecteds = new List<Actor>();

    void Awake()
    {
        sound = GetComponent<Sound>();
        StartPos = transform.position;
        thisRB = GetComponent<Rigidbody>();
        coll = GetComponent<Collider>();
        // Destruction runs after 5 s whether or not SetTarget was ever called.
        StartCoroutine(DestroyBlobAfter());
    }

    void Update()
    {

    }

    IEnumerator DestroyBlobAfter()
    {
        yield return new WaitForSeconds(5f);

        BlobDestruction(uid);
    }
    void SetTarget(Vector3 target)
    {
        isFlying = true;

        Vector3 localTarget = target; //로컬화된 타겟의 위치
        // Gravity of 0.01 rather than the physics value gives a very flat arc. The returned value
        // is in radians.
        float launchAngle = CalcTrajectoryAngle(transform.position, target, projSpeed, 0.01f); //투사체 초기 각도
        float projectileAngle = launchAngle * Mathf.Rad2Deg; //실제 초기 각도
        // Only the horizontal direction is kept. The pitch comes from rotating that direction
        // about transform.right by the launch angle.
        Vector3 localRotatedPosition = new Vector3((localTarget - transform.position).normalized.x, 0f, (localTarget - transform.position).normalized.z);
        transform.rotation = Quaternion.LookRotation(localRotatedPosition, Vector3.up);
        Vector3 rotatedProjectileVelocity = Quaternion.AngleAxis(projectileAngle, transform.right) * localRotatedPosition; //초기 각도와 타겟 변수로 힘 벡터 계산
        Vector3 projectileVelocity = rotatedProjectileVelocity.normalized; //실제 투사체에 가해질 힘의 벡터값
        thisRB.velocity = projectileVelocity * projSpeed; //힘 가하기
    }

    float CalcTrajectoryAngle(Vector3 from, Vector3 to, float v, float g)
    {
        float x = Mathf.Abs((to - from).x);
        float z = Mathf.Abs((to - from).z);
        float horDist = Mathf.Abs(Mathf.Sqrt(x * x + z * z));
        float verDist = (to - from).y;

        float speed_2 = v * v;
        float speed_4 = speed_2 * speed_2;

        // Solves the launch-angle equation. For example, with v 11, g 0.01 and a target 10 units
        // away on level ground, the discriminant is 14641 − 0.01 = 14640.99, lowRoot is about
        // 0.0000413 and the angle is about 0.00041 rad (about 0.02°).
        float discriminant = speed_4 - g * (g * horDist * horDist + 2 * verDist * speed_2);

        if (discriminant < 0) //tartget dist > v ==> discriminant < 0
        {
            return 10;
        }

        float lowRoot = speed_2 - Mathf.Sqrt(discriminant);

        // The low root gives the flatter of the two arcs. The result is negated because a positive
        // AngleAxis turn about transform.right pitches the direction downward.
        float projectileAngle = -Mathf.Atan2(lowRoot, g * horDist);
        return projectileAngle;
    }


    public void OnTriggerEnter(Collider collider)
    {
        if (isFlying)
        {
            // While the blob is flying, touching any of these four layers ends it.
            if (collider.gameObject.layer == 8 || collider.gameObject.layer == 9 || collider.gameObject.layer == 23 || collider.gameObject.layer == 28)
            {
                BlobDestruction(uid);
            }
        }
        Actor actor = collider.GetComponent<Actor>();
        // Effects are added only while the blob is intact. Each affected actor is remembered so
        // that exit or destruction can finish its effect.
        if (actor == null || actor.tag != "Player" || blobDestroyed) { return; }

        actor.AddEffect(effectId, true);
        effecteds.Add(actor);
    }
    private void OnTriggerExit(Collider collider)
    {
        Actor actor = collider.GetComponent<Actor>();
        if (actor == null || !effecteds.Contains(actor)) { return; }

        actor.FinishEffect(effectId, true);
        effecteds.Remove(actor);
    }
    void BlobDestruction(uint uid)
    {
        // The flag makes the teardown run once, even though the timer, the triggers and other
        // callers can all reach it.
        if (!blobDestroyed)
        {
            coll.enabled = false;
            foreach (Actor a in effecteds)
            {
                a.FinishEffect(effectId, true);
            }
            thisRB.velocity = Vector3.zero;
            StartParticle.Stop();
            DeathParticle.Play();
            GetComponent<AudioSource>().Play();
            // The three-second delay keeps the object alive for the death particle and sound after
            // the collider and movement stop.
            Destroy(gameObject, 3);
            blobDestroyed = true;
        }
    }

    void BlobDestruction(uint uid, Vector3 targetPos)
    {

        // Runs the same one-time teardown as the single-argument overload.
        if (!blobDestroyed)
        {
            coll.enabled = false;
            foreach (Actor a in effecteds)
            {
                a.FinishEffect(effectId, true);
            }
            thisRB.velocity = Vector3.zero;
            StartParticle.Stop();
            DeathParticle.Play();
            GetComponent<AudioSource>().Play();
            Destroy(gameObject, 3);
            blobDestroyed = true;
        }
    }
}

/*
 * Steers and moves a creature on each call to Move by smoothing its heading toward a direction and
 * its velocity toward a speed that falls while it turns. The turn rate is kept as a normalized
 * rotation value, which drives the animator and also limits forward speed. AttackSprint points the
 * creature at a target and stops steering until the controller reports it can attack again. The
 * other public methods link animation events to creature sounds and animator parameters.
 */
using UnityEngine;

public class CreatureControl : Control
{
    protected float maxAngle = 40;
    protected float rotationVelocityX;
    protected float rotationVelocityY;
    protected float rotation;
    protected bool isSptint;
    protected Vector3 velocity;
    protected Vector3 acceleration;
    protected static float distance;

    protected override void Awake()
    {
        base.Awake();

        creature = GetComponent<Creature>();
    }

    void OnEnable()
    {
        rotationVelocityX = 0;
        rotationVelocityY = 0;
        rotation = 0;
        velocity = Vector3.zero;
        acceleration = Vector3.zero;
        isSptint = false;
    }

    public override float Move(Vector3 direction, float intensity)
    {
        // Speed stat times the base multiplier. It also sets the smoothing times: s = 2 gives 0.5
        // s for rotation and 0.25 s for velocity, and s = 0 stops both steering and motion.
        var s = speed.value * Stat.baseSpeed;
        // A sprint ends once an attack is available again. Until then the steering block below is
        // skipped.
        if (isSptint && CanAttack)
        {
            isSptint = false;
        }

        if (!isSptint && s > 0)
        {
            var from = Quaternion.LookRotation(direction, Vector3.up);

            var v = from.eulerAngles;
            // Pitch is limited to ±maxAngle, or held at 0 when the direction is shorter than 0.5.
            var buf = maxAngle * (direction.magnitude > 0.5f ? 1 : 0);
            if (Mathf.DeltaAngle(0f, v.x) > buf)
            {
                v.x = buf;
            }

            if (Mathf.DeltaAngle(0f, v.x) < -buf)
            {
                v.x = -buf;
            }

            var eulerAngles = transform.eulerAngles;
            eulerAngles.x = Mathf.SmoothDampAngle(eulerAngles.x, v.x, ref rotationVelocityX, 1f / s);
            eulerAngles.y = Mathf.SmoothDampAngle(eulerAngles.y, v.y, ref rotationVelocityY, 1f / s);

            transform.eulerAngles = eulerAngles;

            // Yaw angular speed per unit of speed, divided by 60. Its magnitude is reused below to
            // slow forward motion.
            rotation = rotationVelocityY / s / 60f;
            animator.SetFloat("Rotation", rotation);
        }

        if (CanMove && intensity > 0 && s > 0)
        {
            // This line also writes the absolute value back into rotation. Turn factor: |rotation|
            // of 0 to 0.5 gives full speed s, 0.75 gives half, and 1 or more gives zero. Intensity
            // only gates movement here and does not scale it.
            var n = Mathf.Clamp(rotation = rotation > 0 ? rotation : -rotation, 0.5f, 1f);
            var target = (1f - n) / 0.5f * transform.forward * s;
            velocity = Vector3.SmoothDamp(velocity, target, ref acceleration, 0.5f / s);
        }
        else
        {
            velocity = acceleration = Vector3.zero;
        }

        animator.SetFloat("Speed", velocity.magnitude);
        transform.position += velocity * Time.deltaTime;

        return intensity;
    }

    public Creature creature { get; private set; }

    private Rigidbody m_Rigidbody;
    public Rigidbody Body
    {
        get
        {
            // Looked up on first use and cached.
            return m_Rigidbody ?? (m_Rigidbody = GetComponent<Rigidbody>());
        }
    }

    public override void Attack()
    {
        creature.sound.Play(SoundType.Attack, 10f);
        canAttack["Attack"] = false;
        animator.SetTrigger("Attack");
    }

    public void GrowlStart()
    {
        creature.sound.Loop(SoundType.Growl, 10f);
    }

    public void GrowlStop()
    {
        creature.sound.StopLoop();
    }

    public void WoundedStart()
    {
        creature.sound.Play(SoundType.Wounded, 10f);
    }

    public void WoundedStop()
    {
        creature.sound.StopLoop();
    }

    public void EatStart()
    {
        animator.SetBool("Eat", true);
        creature.sound.Loop(SoundType.Eat, 10f);
    }

    public void EatStop()
    {
        animator.SetBool("Eat", false);
        creature.sound.StopLoop();
    }

    public void AttackSprint(Vector3 target)
    {
        creature.sound.Play(SoundType.Attack, 10f);
        transform.forward = (target - creature.position);
        // Clearing the turn state means the sprint does not inherit the old turn rate or its speed
        // penalty.
        rotationVelocityX = 0f;
        rotationVelocityY = 0f;
        rotation = 0f;
        animator.SetFloat("Rotation", rotation);
        canAttack["Attack"] = false;
        animator.SetTrigger("AttackSprint");
        isSptint = true;
    }
}

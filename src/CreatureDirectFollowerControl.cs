/*
 * Moves a rope-pulled follower over the ground. Each call snaps it onto the surface below, turns
 * its yaw toward the direction, tilts it to match the ground normal and moves it forward at a
 * speed scaled by intensity. Speed comes from the model's Speed stat.
 */
using UnityEngine;

public class CreatureDirectFollowerControl : CreatureControl
{
    private ObjectModel m_ObjectModel;
    private ObjectModel Model
    {
        get { return m_ObjectModel ?? (m_ObjectModel = GetComponent<ObjectModel>()); }
    }

    [SerializeField] LayerMask m_CheckLayers;
    [SerializeField] float m_GroundOffset;

    protected override void Start()
    {
        speed = Model.Get(StatType.Speed);
    }

    public override float Move(Vector3 direction, float intensity)
    {
        // A sphere of radius 0.5 is cast from one unit above, straight down, for up to three
        // units. On a hit the object is placed at the contact depth plus m_GroundOffset. For
        // example, a hit distance of 0.8 puts it 0.2 above its old position plus the offset.
        var start = transform.position + Vector3.up;
        var direc = -Vector3.up * 3;
        RaycastHit hit;
        if (Physics.SphereCast(start, 0.5f, direc, out hit, 3f, m_CheckLayers))
        {
            transform.position = start + direc.normalized*hit.distance + Vector3.up * m_GroundOffset;
        }

        var s = speed.value * Stat.baseSpeed;
        if (s > 0)
        {
            Quaternion rotation;
            Vector3 eulerAngles = transform.eulerAngles;

            // A zero direction keeps the current heading, since LookRotation needs a non-zero
            // vector.
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
                eulerAngles = rotation.eulerAngles;
            }

            var buf = maxAngle * (direction.magnitude > 0.5f ? 1 : 0);
            if (Mathf.DeltaAngle(0f, eulerAngles.x) > buf)
            {
                eulerAngles.x = buf;
            }

            if (Mathf.DeltaAngle(0f, eulerAngles.x) < -buf)
            {
                eulerAngles.x = -buf;
            }

            var angle = transform.eulerAngles;
            // Only yaw is smoothed here. Pitch and roll come from the terrain alignment below.
            angle.y = Mathf.SmoothDampAngle(angle.y, eulerAngles.y, ref rotationVelocityY, 1f / s);

            transform.eulerAngles = angle;

            var terrainRotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;

            // Each call blends a fraction of 5 × deltaTime toward the ground-aligned rotation.
            transform.rotation = Quaternion.Slerp(transform.rotation, terrainRotation, Time.deltaTime * 5f);

            this.rotation = rotationVelocityY / s / 60f;
        }

        if (CanMove && intensity > 0 && s > 0)
        {
            var n = Mathf.Clamp(rotation = rotation > 0 ? rotation : -rotation, 0.5f, 1f);
            // Unlike the base controller, intensity scales the target speed, so the follower slows
            // down between the full-speed and stop distances.
            var target = (1f - n) / 0.5f * transform.forward * s * Mathf.Clamp01(intensity);
            velocity = Vector3.SmoothDamp(velocity, target, ref acceleration, 0.5f / s);
        }
        else
        {
            velocity = acceleration = Vector3.zero;
        }

        transform.position += velocity * Time.deltaTime;

        return intensity;
    }
}

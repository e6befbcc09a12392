/*
 * Extends NetworkTransform to turn a remote player's movement into a smoothed leg angle. It
 * serializes only what the base class writes.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class PlayerTransform : NetworkTransform
{
    Player player;
    PlayerControl control;

    Transform tr;

    float moveangle;
    float befAngle;
    Vector3 cache;
    void Start()
    {
        tr = transform;
        player = GetComponent<Player>();

        control = GetComponent<PlayerControl>();
    }

    void Update()
    {
        if(player.isLocal)
            return;

        cache = tr.InverseTransformDirection(characterContoller.velocity);
        befAngle = moveangle;
        // For example, local velocity x=1, z=1 gives 45, and x=1, z=-1 also gives 45 because the
        // sign flips. Standing still gives 0/0, and that NaN becomes 0.
        moveangle = ((cache.z > 0.0f) ? 1 : -1) * Mathf.Atan(cache.x / cache.z) * Mathf.Rad2Deg;
        moveangle = !float.IsNaN(moveangle) ? moveangle : 0;
        control.SetLegOrientation(Mathf.Lerp(befAngle, moveangle, Time.deltaTime));
    }

    private void UNetVersion()
    {

    }
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool result = false;

        // synctransform
        result |= base.OnSerialize(writer, forceAll);

        return result;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);

    }
}

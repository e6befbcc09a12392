/*
 * Mirrors animator parameter changes from the local player to its copies on other clients. The
 * public setters act only when the attached NetworkIdentity is the local player, sending a command
 * to the server, whose handler logs and broadcasts a matching ClientRpc. Each receiving instance
 * applies the value to its child Animator unless it is the local player. Speed is not applied at
 * once: the RPC starts a timed blend that Update advances each frame. Update also turns the
 * CharacterController velocity into a smoothed leg angle for PlayerControl.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

[NetworkSettings(channel = 4)]
public partial class AnimationSerializer : NetworkBehaviour
{
    /// <summary>
    /// Length in seconds of the speed blend started by Rpc_SetSpeed, and the divisor of Update's
    /// Lerp parameter.
    /// </summary>
    private float smoothTime = .1f;

    /// <summary>
    /// True while Update is still blending speed toward newSpeed; set by Rpc_SetSpeed and cleared
    /// once the two match.
    /// </summary>
    private bool isSmoothing;

    /// <summary>
    /// Magnitude SetSpeed treats as full speed; updated when SetFloat is called for "runSpeed" on
    /// the local player.
    /// </summary>
    private float runSpeed = 1f;

    private float threashold = .5f;

    private float oldSpeed;

    /// <summary>
    /// Current blended value written to the animator's "Speed" each frame; oldSpeed holds it when a
    /// blend starts.
    /// </summary>
    private float speed;

    private float newSpeed;

    private float speedTime;

    private float moveangle;

    /// <summary>
    /// Smoothed leg angle in degrees, eased toward moveangle over about rotationTime seconds.
    /// </summary>
    private float befAngle;

    private float rotationTime = .3f;

    private PlayerControl control;

    private CharacterController characterController;

    NetworkTransform netTransform;

    NetworkIdentity id;

    Animator _animator;

    /// <summary>
    /// Last value SetSpeed sent, so an identical speed is not sent twice.
    /// </summary>
    float lastSpeed;

    float angleVelocity;

    void Start()
    {
        id = GetComponent<NetworkIdentity>();
        control = GetComponent<PlayerControl>();
        characterController = GetComponent<CharacterController>();
        netTransform = GetComponent<NetworkTransform>();
    }

    /// <summary>
    /// Finds the Animator among children lazily and caches it; Unity's overloaded bool check makes
    /// a destroyed Animator count as missing, so it is searched for again.
    /// </summary>
    Animator animator
    {
        get
        {
            if (!_animator)
            {
                _animator = GetComponentInChildren<Animator>();
            }

            return _animator;
        }
    }

    public void SetBool(string param, bool value)
    {
        // id is null until Start has run, so calls made before then are dropped.
        if (id != null && id.isLocalPlayer)
        {
            CallCmd_SetBool(param, value);
        }
    }

    public void ResetTrigger(string trigger)
    {
        if (id != null && id.isLocalPlayer)
            CallCmd_ResetTrigger(trigger);
    }

    public void SetTrigger(string trigger)
    {
        if (id != null && id.isLocalPlayer)
            CallCmd_SetTrigger(trigger);
    }

    public void SetFloat(string trigger, float value)
    {
        if (id != null && id.isLocalPlayer)
        {
            CallCmd_SetFloat(trigger, value);

            // Keeps SetSpeed's full-speed magnitude in step with the animator parameter that
            // remote copies receive.
            if (trigger == "runSpeed") // a little bit ugly but its working for now
            {
                runSpeed = value;
            }
        }
    }

    /// <summary>
    /// Not smoothed since we want it to be proactive
    /// </summary>
    public void SetSpeed(float value)
    {
        // Only zero or a value whose magnitude exactly equals runSpeed, and that differs from the
        // last one sent, goes over the network; intermediate speeds are never sent.
        if (id != null && id.isLocalPlayer && (value == 0f || Mathf.Abs(value) == runSpeed) &&
            !Mathf.Approximately(lastSpeed, value))
        {
            CallCmd_SetSpeed(value);
            // Recorded only after sending; sending 1 twice sends once, while a following -1 is
            // sent because it differs.
            lastSpeed = value;
        }
    }

    #region CMD

    [Command]
    void Cmd_SetBool(string param, bool value)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetBool");

        CallRpc_SetBool(param, value);
    }

    [Command]
    void Cmd_ResetTrigger(string trigger)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ResetTrigger");

        CallRpc_ResetTrigger(trigger);
    }

    [Command]
    void Cmd_SetTrigger(string trigger)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetTrigger");

        CallRpc_SetTrigger(trigger);
    }

    [Command]
    void Cmd_SetFloat(string trigger, float value)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetFloat");

        CallRpc_SetFloat(trigger, value);
    }

    [Command]
    void Cmd_SetSpeed(float value)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetSpeed");

        CallRpc_SetSpeed(value);
    }

    #endregion

    #region RPC

    [ClientRpc]
    void Rpc_SetBool(string param, bool value)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetBool");

        if (!isLocalPlayer && animator != null)
        {
            animator.SetBool(param, value);
        }
    }

    [ClientRpc]
    void Rpc_ResetTrigger(string trigger)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ResetTrigger");

        if (!isLocalPlayer && animator != null)
        {
            animator.ResetTrigger(trigger);
        }
    }

    [ClientRpc]
    void Rpc_SetTrigger(string trigger)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetTrigger");

        if (!isLocalPlayer && animator != null)
        {
            // Remote copies also play the eat sound when the "Eating" trigger arrives, before
            // firing the animator trigger.
            if (trigger == "Eating")
            {
                GetComponent<Player>().sound.Play(SoundType.Eat, 10);
            }

            animator.SetTrigger(trigger);
        }
    }

    [ClientRpc]
    void Rpc_SetFloat(string param, float value)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetFloat");

        if (!isLocalPlayer && animator != null)
        {
            animator.SetFloat(param, value);
        }
    }

    [ClientRpc]
    void Rpc_SetSpeed(float value)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetSpeed");


        if (!isLocalPlayer) // do not receive this RPC
        {
            // smoothly change speed to avoid strange movements ...
            isSmoothing = true;
            speedTime = Time.time + smoothTime;
            // The blend starts from the current speed, so an RPC arriving mid-blend continues from
            // the partly blended value.
            oldSpeed = speed;
            newSpeed = value;
        }
    }

    #endregion

    #region Update

    void Update()
    {
        // Local players and instances whose animator is missing or not yet initialized skip all of
        // this.
        if (isLocalPlayer || !animator || !animator.isInitialized)
        {
            return;
        }

        // Velocity in the object's local space, so z is forward and x sideways.
        Vector3 cache = transform.InverseTransformDirection(characterController.velocity);

        // Local velocity (1,0,1) gives -1 * 45 = -45; (1,0,-1) gives 1 * -45 = -45. With z at 0
        // and nonzero x the division yields an infinity and Atan returns plus or minus 90.
        moveangle = (cache.z > 0 ? -1 : 1) * Mathf.Atan(cache.x / cache.z) * Mathf.Rad2Deg;

        // Standing still gives 0/0, a NaN, replaced by 0 so it never reaches SmoothDamp.
        moveangle = !float.IsNaN(moveangle) ? moveangle : 0;
        // angleVelocity is SmoothDamp's velocity state and must persist between frames.
        befAngle = Mathf.SmoothDamp(befAngle, moveangle, ref angleVelocity, rotationTime);
        control.SetLegOrientation(befAngle);

        if (isSmoothing)
        {
            // Lerp clamps its parameter to 0..1, so speed stays between oldSpeed and newSpeed.
            speed = Mathf.Lerp(oldSpeed, newSpeed, (Time.time - speedTime) / smoothTime);
            isSmoothing = !Mathf.Approximately(speed, newSpeed);
        }

            // Written every frame on remote copies, even when no blend is running.
            animator.SetFloat("Speed", speed);
    }

    #endregion
}

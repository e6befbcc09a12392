/*
 * Base controller for an actor: subclasses override Rotation, Move and Attack, while this class
 * keeps the permission flags and wraps animator calls. Movement and attacking are blocked by named
 * entries in two dictionaries, so separate sources (attack, stun) can each block without undoing
 * the others. The animator wrappers set parameters locally and, when networking is active and a
 * serializer is present, forward them so other players see the same animation.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class Control : MonoBehaviour
{
	//Components:
	public Actor actor { get; private set; }
	public CharacterController controller { get; private set; }
	public Animator animator { get; private set; }

	//Param:
	protected Stat speed;
	public bool isMoving;
	public Vector3 moveVector = Vector3.zero;

	/// <summary>
	/// Keyed by the source of a block; a false entry from any source blocks the action.
	/// </summary>
	protected Dictionary<string, bool> canAttack = new Dictionary<string, bool>();
	protected Dictionary<string, bool> canMove = new Dictionary<string, bool>();

	protected bool isEnable = true;
	protected bool isAttacking;

	public bool CanMove
	{
		// True only when no source holds false, so an empty dictionary allows the action.
		get { return !canMove.ContainsValue(false); }
	}

	public bool CanAttack
	{
		get { return !canAttack.ContainsValue(false); }
	}

	private Dictionary<string, float> AnimLastFloats = new Dictionary<string, float>();

	private AnimationSerializer serializer;


	protected virtual void Awake()
	{
		actor = GetComponent<Actor>();
		animator = GetComponentInChildren<Animator>();
		controller = GetComponent<CharacterController>();
		serializer = GetComponent<AnimationSerializer>();
	}

	protected virtual void Start()
	{
		speed = actor.Get(StatType.Speed);
	}

	public virtual void Rotation(float angle, float moveAngle) { }
	public virtual float Move(Vector3 direction, float intensity) { return 0.0f; }
	public virtual void Attack() { }
	/// <summary>
	/// Clears only the "Attack" block; a stun stays in force. If the attack input is still held,
	/// the next attack starts at once.
	/// </summary>
	public virtual void EndOfAttackState()
	{
		canMove["Attack"] = true;
		canAttack["Attack"] = true;
		if (isAttacking)
			Attack();
	}

	

	public void Stun()
	{
		animatorSetTrigger("Stun");
		canMove["Stun"] = false;
		canAttack["Stun"] = false;
	}

	public void StunOver()
	{
		canMove["Stun"] = true;
		canAttack["Stun"] = true;
	}

	public void SetCansValue(bool value)
    {
		// Keys are copied first because writing to a dictionary while enumerating its Keys throws;
		// only sources already present are changed.
		var keys = new List<string>(canAttack.Keys);
        foreach (var key in keys)
        {
			canAttack[key] = value;
        }

		keys = new List<string>(canMove.Keys);
		foreach (var key in keys)
		{
			canMove[key] = value;
		}
	}

	/// <summary>
	/// Turns the component, the animator and, where present, the CharacterController on or off
	/// together.
	/// </summary>
	public void Active(bool active)
	{
		isEnable = active;
		enabled = active;
		animator.enabled = active;
		if (controller)
			controller.enabled = active;
	}

    public void animatorResetTrigger(string trigger)
    {
        animator.ResetTrigger(trigger);
        if (MultiplayerManager.instance && serializer){
            serializer.ResetTrigger(trigger);
        }
    }

    public void animatorSetBool(string param, bool value)
    {
        // Returning early when the value is unchanged keeps repeat calls from sending network
        // updates.
        if (animator.GetBool(param) == value) return;
        animator.SetBool(param, value);
        if (NetworkManager.singleton != null && serializer)
        {
            serializer.SetBool(param, value);
        }
    }

    /// <summary>
    /// With onlySync true the trigger is only forwarded to the serializer, for a trigger already
    /// fired locally by other means.
    /// </summary>
    public void animatorSetTrigger(string trigger, bool onlySync = false)
    {
        if (!onlySync)
        {
            animator.SetTrigger(trigger);
        }
        if (NetworkManager.singleton != null && serializer)
        {
            serializer.SetTrigger(trigger);
        }
    }

    public void animatorSetFloat(string param, float value) // Transmit parameters to all the players for smoother animations
    {
        if (NetworkManager.singleton != null)
        {
            // A call is skipped only when both the cached last value and the animator's current
            // value already match, so a change made directly on the animator is still rewritten
            // and sent.
            if(AnimLastFloats.ContainsKey(param))
            {
                if (AnimLastFloats[param] == value && animator.GetFloat(param) == value)
                {
                    return;
                }
            }
            else
            {
                AnimLastFloats[param] = value;
            }
            
            AnimLastFloats[param] = value;

            animator.SetFloat(param, value);
            if (serializer)
            {
                // "Speed" goes through its own serializer method; any other float goes through the
                // generic one.
                if (param == "Speed")
                {
                    serializer.SetSpeed(value);
                }
                else
                {
                    serializer.SetFloat(param, value);
                }
            }
            else if (CreatureManager.GetManager())
            {
                // Without a serializer, the value is relayed through the creature manager, keyed
                // by the actor's GameObject name.
                CreatureManager.GetManager().SetAnimationFloat(actor.gameObject.name, param, value);
            }
            
        }
        else
        {
            animator.SetFloat(param, value);
        }
    }
}

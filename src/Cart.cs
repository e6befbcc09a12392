/*
 * Drives one transit cart between stops. Update moves the parent transform from beginPoint to
 * movePoint and calls arriveDelegate when it gets there. A trip has two legs: MoveToLeavePoint
 * leaves the current stop and then runs Left, and MoveToEndPoint jumps to the destination's start
 * point and slides in, then runs Arrived. Passengers are tracked by trigger callbacks in PassEnter
 * and PassLeft. When the last one leaves, or nobody boards within ten seconds, the cart heads to
 * Nowhere. The static instance set in Awake is used by PassTrigger, CartKiller and Transit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

partial class Cart : Usable
{
	/// <summary>
	/// Enabled only on the departure leg, so CartKiller can hit only while the cart is leaving.
	/// </summary>
	public Collider KillerCollider;
    public static Cart instance;

    public bool moving;
    /// <summary>
    /// deltaTime is divided by this value, so each leg takes about this many seconds whatever its
    /// length; 3 by default.
    /// </summary>
    public float multiplier = 3f;
		
    public CartStatus currentStatus;
    public Destinations current;
    public Destinations destination;

    public Transform parentTransform;
		
    [SerializeField]
    private Animator cartDoors;
    [SerializeField]
    private Transform passHolder;
    [SerializeField]
    private Sound doorSound;
    [SerializeField]
    private Sound wagonSound;
    [SerializeField]
    private Collider doorCollider;

    /// <summary>
    /// Only transforms that carry a Player component are added.
    /// </summary>
    private List<Transform> passengers = new List<Transform>();
    private List<CartQueueItem> queue = new List<CartQueueItem>();

    private float moveTime;
    private Vector3 beginPoint;
    private Vector3 movePoint;
    private bool doorOpened;

    private delegate void ArriveDelegate();
    private ArriveDelegate arriveDelegate;

    private class CartQueueItem
    {
        public Destinations from;
        public Destinations to;

        public CartQueueItem(Destinations from, Destinations to)
        {
            this.from = from;
            this.to = to;
        }
    }
    
    private void Awake()
    {
        // The last cart to wake becomes the shared instance.
        instance = this;
        gameObject.AddComponent<DialogCreator>();
    }

    public void AddQueue(Destinations from, Destinations to)
    {
        // An entry with the same origin is reused and its target replaced, so each origin appears
        // at most once.
        var obj = queue.Find(x => x.from == from);
        if (obj == null)
        {
            obj = new CartQueueItem(from, to);
            queue.Add(obj);
        }
        obj.to = to;
    }
   
    public void SetDestination(Destinations dest)
    {
        // In multiplayer the destination is broadcast, then set locally.
        if (MultiplayerManager.instance)
        {
            WorldSync.CartSetDestination(dest);
        }
        destination = dest;
    }


    /// <summary>
    /// Applies a synced destination without broadcasting it again.
    /// </summary>
    public void SyncDestination(Destinations dest)
    {
        destination = dest;
    }

    public void MoveToLeavePoint(Destinations dest)
    {
        // The local passenger is invulnerable during the trip; Arrived turns this off.
        if (HasPassenger(Player.local))
        {
            Player.local.SetGodMode(true);
        }

        currentStatus = CartStatus.NotAvailable;

        wagonSound.Stop();
        wagonSound.Play("trainMove", 40);

        moveTime = 0;
        if (doorOpened)
        {
            doorOpened = false;
            DoorState(false);
        }

        beginPoint = parentTransform.position;
        // The leave point comes from the stop passed in; callers pass current.
        movePoint = TransitSystem.instance.GetLeavePoint(dest);

        // Reaching the leave point runs Left, which starts the second leg.
        arriveDelegate = Left;
        moving = true;

	    KillerCollider.enabled = true;
      
        if (passengers.Contains(Player.local.transform))
        {
            // The screen fades to black for a riding local player; Arrived fades it back.
            StartCoroutine(Fading(1));
        }
    }

    public void MoveToEndPoint(Destinations dest)
    {
        currentStatus = CartStatus.NotAvailable;

        wagonSound.Stop();
        wagonSound.Play("trainMove", 40);

        current = dest;
        // Snaps to the destination's start point and rotation; for a rider this jump happens
        // behind the black screen.
        parentTransform.position = TransitSystem.instance.GetStartPoint(dest);
        parentTransform.eulerAngles = TransitSystem.instance.GetRotation(dest);
        movePoint = TransitSystem.instance.GetEndPoint(dest);


        if (passengers.Contains(Player.local.transform))
        {
            // A riding local player gets a camera reset and an AI grid reground after the jump.
            CameraMovement.instance.ResetPosition();
            AIGrid.Ground();
        }

      

        moveTime = 0;
        beginPoint = parentTransform.position;

        arriveDelegate = Arrived;
        moving = true;

	    KillerCollider.enabled = false;
    }

    public void Arrived()
    {
        if (HasPassenger(Player.local))
        {
            Player.local.SetGodMode(false);
        }

        // Arriving at Nowhere makes the cart available for a call; any other stop leaves it
        // waiting with the doors open.
        if (current == Destinations.Nowhere)
        {
            currentStatus = CartStatus.Available;
        }
        else
        {
            currentStatus = CartStatus.Waiting;
            if (passengers.Contains(Player.local.transform))
            {
                StartCoroutine(Fading(0));
            }
            if (!doorOpened)
            {
                doorOpened = true;
                DoorState(true);
            }
            // Started by name so PassEnter can stop it by the same name.
            StartCoroutine("waitForPassanger");
        }
    }

    public void Left()
    {
        // Uses the destination chosen before departure.
        MoveToEndPoint(destination);
        current = destination;
    }

    public void PassLeft(Transform pass)
    {
        // Trigger events are ignored while moving, so riding through triggers is not treated as
        // boarding or leaving.
        if (moving)
            return;

        if (pass.GetComponent<Player>() && passengers.Contains(pass))
            passengers.Remove(pass);
     
        
        // Runs on any exit that leaves the list empty, including colliders that were never
        // passengers.
        if (passengers.Count == 0)
        {
            if (doorOpened)
            {
                doorOpened = false;
                DoorState(false);
            }
            moveToNowhere();
        }

        if (Player.local && Player.local.gameObject == pass.gameObject)
        {
            Player.local.transform.SetParent(null);
        }
    }

    public bool HasPassenger(Player player)
    {
        return passengers.Any(t => t == player.transform);
    }

    public void PassEnter(Transform pass)
    {
        if (moving)
            return;

        // Boarding cancels the ten-second idle timeout.
        StopCoroutine("waitForPassanger");

        var plr = pass.GetComponent<Player>();
        if (plr && !passengers.Contains(pass))
            passengers.Add(pass);

        if (Player.local && Player.local.gameObject == pass.gameObject)
        {
            // Parenting the local player to passHolder makes it ride along with the cart.
            Player.local.transform.SetParent(passHolder);
        }
    }
	
    public override bool Use(Player sender)
    {
        // When the base check fails the use is still reported as handled, but nothing else
        // happens.
        if (!base.Use(sender))
            return true;

        // Departs only when stopped, with the sender aboard and a set destination that differs
        // from the current stop.
        if (moving || !passengers.Contains(sender.transform) || 
            current == destination || destination == Destinations.Nowhere)
            return true;

        if (MultiplayerManager.instance)
        {
            WorldSync.CartLeavePoint(current);
        }

        wagonSound.Play("TerminalLever", 10, true);
        MoveToLeavePoint(current);

        Item armor = sender.equipment.GetItem(ItemType.Armor);
        Item boots = sender.equipment.GetItem(ItemType.Boots);
        Item helmet = sender.equipment.GetItem(ItemType.Helm);

        // Sets the achievement flag only for the local user departing with this exact armor,
        // helmet, boots and weapon set.
        if (helmet != null && armor != null && boots != null && sender.equipment.WeaponData != null && 
            sender.equipment.WeaponData.id == "Crowbar" && 
            armor.id == "Vapor3Armor" && helmet.id == "Vapor3Helmet" && boots.id == "Vapor3Boots" &&
            Player.local.Equals(sender))
        {
            SteamAchievements.Vapor3 = true;
        }
        return true;
    }

    public override bool OnPointerFocus(Player sender)
    {
        if (current != destination)
            GUICanvasSoul.Instance.InstDialog(gameObject, "Dialog:S12HomeSweetHome:Depart".T().ToUpper(), true);
        
        return true;
    }

    void Update()
    {
        if (!moving)
            return;
        moveTime += (Time.deltaTime / multiplier);
        // Clamping makes the last step land exactly on movePoint.
        moveTime = Mathf.Clamp01(moveTime);

		parentTransform.position = Vector3.Lerp(beginPoint, movePoint, moveTime);


		// Exact equality holds because the lerp at a time of 1 returns movePoint itself.
		if (parentTransform.position == movePoint)
		{
		    moveTime = 0;
		    moving = false;

	        KillerCollider.enabled = false;

            // Called after moving is cleared, so the delegate can start the next leg.
            if (arriveDelegate != null)
		        arriveDelegate();
		}
    }

	private void DoorState(bool open)
    {
        cartDoors.SetTrigger(!open ? "Close" : "Open");
        doorSound.Play("trainDoor", 40);
        // The door collider is on while the doors are closed, blocking entry.
        doorCollider.enabled = !open;
    }

    private void moveToNowhere()
    {
        destination = Destinations.Nowhere;
        MoveToLeavePoint(current);
    }

    IEnumerator waitForPassanger()
    {
        var time = 0f;
        // After 10 seconds with no passenger the cart leaves for Nowhere.
        while (passengers.Count == 0)
        {
            if (time >= 10f && passengers.Count == 0)
            {
                moveToNowhere();
                break;
            }

            time += Time.deltaTime;
            yield return YieldContainer.EndOfFrame;
        }
    }

    IEnumerator Fading(float targetAlpha)
    {
        var color = GUICanvasSoul.Instance.blackScreen.color;
        // Alpha moves 2 per second, so a full fade takes half a second; MoveTowards lands exactly
        // on the target and ends the loop.
        while (color.a != targetAlpha)
        {
            color.a = Mathf.MoveTowards(color.a, targetAlpha, Time.deltaTime * 2);
            GUICanvasSoul.Instance.blackScreen.color = color;
            yield return YieldContainer.FixedUpdate;
        }
    }
}

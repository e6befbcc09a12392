/*
 * Polls the mouse ray every tenth of a second and picks a cursor texture for whatever the local
 * player points at. SetTarget reparents this object onto a target and sizes a child projector from
 * its bounds, and ClearTarget undoes that. The loop also remembers the last hovered pickup, so its
 * ISelectorHandler gets one MouseEnter and then a MouseExit once the pointer leaves it. Disabling
 * the component ends the loop and restores the default cursor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class Selector : MonoBehaviour
{
	#region Raycast

	public LayerMask raycastMask;

	#endregion

	#region Cursor

	public Texture2D cursor;
	public Texture2D cursorOff;
	public Texture2D pickup;
	public Texture2D pickupOff;
	public Texture2D select;
	public Texture2D selectOff;
	public Texture2D axe;
	public Texture2D axeOff;
	public Texture2D pickaxe;
	public Texture2D pickaxeOff;
	public Texture2D attack;
	public Texture2D attackOff;
	public Texture2D enter;
	public Texture2D enterOff;

	#endregion

	#region Private Fields

	private GameObject target;
	private Projector projector;
	private ObjectModel lastHitItem;

	#endregion

	public static Selector instance { get; private set; }

	private void Awake()
	{
		instance = this;
		projector = GetComponentInChildren<Projector>();
	}

	public void OnEnable()
	{
		StartCoroutine(CursorUpdate());
	}

	public void OnDisable()
	{
		Cursor.SetCursor(cursor, Vector2.zero, CursorMode.Auto);
	}

	public void SetTarget(GameObject target)
	{
		// While the projector is on, a target is already marked, so ClearTarget must run before
		// another can be set.
		if (projector.enabled)
			return;

		var isCreature = target.layer == LayerMask.NameToLayer("Enemy");

		if (isCreature)
		{
			var creature = target.GetComponent<Creature>();

			// An enemy can be targeted only if its id contains "Deer" and its uid matches the
			// local player's creature; any other enemy leaves the state untouched.
			if (creature == null || !creature.id.Contains("Deer") || Player.local.creatures.GetCreature() != creature.uid)
				return;
		}

		this.target = target;

		transform.SetParent(target.transform);
		transform.localPosition = Vector3.zero;

		Vector3 extents;

		if (target.layer == LayerMask.NameToLayer("Player"))
		{
			var bounds = target.GetComponentInParent<CharacterController>().bounds;
			extents = bounds.extents;
		}
		else if (isCreature)
		{
			var bounds = target.GetComponentInChildren<SkinnedMeshRenderer>().bounds;
			extents = bounds.extents;
		}
		else
		{
			extents = target.GetComponentInChildren<MeshFilter>() ? target.GetComponentInChildren<MeshFilter>().mesh.bounds.extents : Vector3.zero;
		}

		// Pads the half-width: an extents.x of 0.5 gives (0.5 + 0.2) + 0.1 = 0.8, and an object
		// without a MeshFilter gets 0.3.
		projector.orthographicSize = ((extents.x + .2f) / 1) + .1f;

		projector.enabled = true;
	}

	public void ClearTarget()
	{
		target = null;
		projector.enabled = false;

		transform.SetParent(null);
		transform.localScale = new Vector3(1, 1, 1);
		transform.position = Vector3.zero;
	}

	const float SPEED_UPDATE = 0.10f;

	private WaitForSeconds waitUpdate = new WaitForSeconds(SPEED_UPDATE);

	public float range = 2f;

	private IEnumerator CursorUpdate()
	{
		bool b = true;
		// Disabling the component does not stop the coroutine by itself; this check ends it, and
		// OnEnable starts a new one.
		while (enabled)
		{
			// b stays true unless a pickupable object is hovered; when it is true, the end of the
			// pass sends MouseExit to the previously hovered item.
			b = true;

			var cursor = this.cursor;

			RaycastHit hitInfo;

			if (Player.local != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, 30f, raycastMask))
			{
				var hitCollider = hitInfo.collider;
				// Distance is measured from the collider's transform, not from the hit point,
				// against range (2 by default); it only chooses between the normal texture and its
				// "Off" variant.
				var notTooFar = Vector3.Distance(hitCollider.transform.position, Player.local.position) < this.range;

				var model = hitCollider.GetComponentInParent<ObjectModel>() ?? hitCollider.GetComponent<ObjectModel>();

				// For an object without an ObjectModel, a disabled tutorial step keeps the default
				// cursor; otherwise a Usable found from the collider shows select or selectOff,
				// depending on CanBeUsedBy.
				if (!model)
				{
					var instructionStep = hitCollider.GetComponentInParent<CompleteTutorialStep>();
					if (instructionStep != null && instructionStep.enabled == false)
					{
						cursor = this.cursor;
					}
					else
					{
						var usable = ComponentHelper.FindComponentInGameObject<Usable>(hitCollider.gameObject, ComponentHelper.SeekPriority.Child);
						if (usable != null)
						{
							cursor = usable.CanBeUsedBy(Player.local) ? select : selectOff;
						}
					}
				}
				else if (!model.isDead && model is WoodResource)
				{
					cursor = notTooFar ? axe : axeOff;
				}
				else if (!model.isDead && model is StoneResource)
				{
					cursor = notTooFar ? pickaxe : pickaxeOff;
				}
				else if (!model.isDead && (model is Creature || model is Dummy))
				{
					cursor = notTooFar ? attack : attackOff;
				}
				else if (IsPickupable(model))
				{
					cursor = notTooFar ? pickup : pickupOff;

					// MouseEnter is sent only when the hovered pickup changes, and lastHitItem is
					// updated only if the new model has a handler.
					if (!model.Equals(lastHitItem))
					{
						if (lastHitItem != null && lastHitItem.GetComponent<ISelectorHandler>() != null)
							lastHitItem.GetComponent<ISelectorHandler>().MouseExit();

						if (model.GetComponent<ISelectorHandler>() != null)
						{
							model.GetComponent<ISelectorHandler>().MouseEnter();
							lastHitItem = model;
						}
					}
					b = false;
				}
				else if (model is Building)
				{
					if ((model as Building).canEnter)
					{
						cursor = notTooFar ? enter : enterOff;
					}
					else
					{
						cursor = notTooFar ? select : selectOff;
					}
				}
				else if (model is Player && !(model as Player).isLocal)
				{
					if (model.GetComponent<PlayerPicker>() != null)
						model.GetComponent<PlayerPicker>().ShowName();
				}

				// This check is separate from the cursor chain above, so an owned creature's name
				// is shown whether or not it is in range.
				if (model != null && !model.isDead && model is Creature)
				{
					Player owner = DomesticateCreaturesManager.GetInstance().GetCreatureOwner(model.uid);
					if (owner != null)
					{
						DomesticateCreaturesManager.GetInstance().ShowCreatureName(model.uid);
					}
				}
			}

			if (b)
			{
				if (lastHitItem != null && lastHitItem.GetComponent<ISelectorHandler>() != null)
				{
					lastHitItem.GetComponent<ISelectorHandler>().MouseExit();
					lastHitItem = null;
				}
			}

			Cursor.SetCursor(cursor, Vector2.zero, CursorMode.Auto);

			yield return waitUpdate;
		}
	}

	private static bool IsPickupable(ObjectModel model)
	{
		// Objects on the Player layer are excluded, even if they carry an item or selector
		// handler.
		return (model.GetComponent<IItemModel>() != null || model.GetComponent<ISelectorHandler>() != null) && !(model.gameObject.layer == LayerMask.NameToLayer("Player"));
	}
}

/*
 * Defines what players gather and what building costs. Cost scales stored amounts by the local
 * player's BuildCost stat. It checks and deducts those amounts from an inventory, matching items
 * by each resource type's enum name. BaseResource turns a player's hit into items: for the local
 * player it rolls an amount, adds it to the inventory, drops any overflow as stacks on the ground,
 * lowers health and syncs the hit. A remote player's hit only subtracts the damage it carries.
 * StoneResource switches visible meshes as health drops, and WoodResource falls over and removes
 * itself after dying; both throw a bonus share of resources at those moments.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class Cost {
	[SerializeField] private ObscuredInt wood, stone, leather, iron;

	/// <summary>
	/// BuildCost is a percentage, so a stat of 80 gives 0.8.
	/// </summary>
	public float factor {
		get {
			return Player.local.Get(StatType.BuildCost).value / 100f;
		}
	}

	/// <summary>
	/// Rounds the scaled amount, e.g. wood 10 at factor 0.8 gives 8; any resource type not listed
	/// costs 0.
	/// </summary>
	public int this[ResourceType type] {
		get {
			switch (type) {
				case ResourceType.Wood:
					return Mathf.RoundToInt(wood * factor);
				case ResourceType.Stone:
					return Mathf.RoundToInt(stone * factor);
				case ResourceType.Leather:
					return Mathf.RoundToInt(leather * factor);
				case ResourceType.Iron:
					return Mathf.RoundToInt(iron * factor);
			}
			return 0;
		}
	}

	/// <summary>
	/// Removes the scaled amount of every resource type; whether the inventory holds enough is
	/// checked separately by CanPay.
	/// </summary>
	public void Pay(Inventory inventory) {
		foreach (ResourceType type in System.Enum.GetValues(typeof (ResourceType))) {
			inventory.Remove(type.ToString(), this[type]);
		}
	}

	public bool CanPay(Inventory inventory) {
		foreach (ResourceType type in System.Enum.GetValues(typeof (ResourceType))) {
			if (inventory.Count(type.ToString()) < this[type]) {
				return false;
			}
		}
		return true;
	}
}

public abstract class BaseResource : ObjectModel {
	public ResourceType type;
	protected Player lastAttacker;
	private static float min = 1.2f, max = 1.9f, bonusResourceFactor = 0.2f;
	protected BaseResource() { }

	/// <summary>
	/// Only wood and stone read an extraction stat (a percentage); every other type extracts at
	/// factor 1.
	/// </summary>
	private float GetExtractionFactor(ObjectModel attacker) {
		var factor = 1f;
		switch (type) {
			case ResourceType.Wood:
				factor = attacker.Get(StatType.WoodExtraction).value / 100f;
				break;
			case ResourceType.Stone:
				factor = attacker.Get(StatType.StoneExtraction).value / 100f;
				break;
		}
		return factor;
	}

	private void RegisterSteamAchievement(int extracted) {
		switch (type) {
			case ResourceType.Wood:
				SteamAchievements.TotalWood += extracted;
				break;
			case ResourceType.Stone:
				SteamAchievements.TotalStone += extracted;
				break;
		}
	}

	/// <summary>
	/// Splits total into integer stacks, carrying the fractional part forward. E.g. 7 over 2: base
	/// 3, leftover 0.5, then 1.0, so the stacks are 3 and 4. A remainder still below 1 after the
	/// last stack is dropped.
	/// </summary>
	private IEnumerable<int> DistributeStacks(int stacks, float total) {
		var stackFloat = total/stacks;
		var stackBase = Mathf.FloorToInt(stackFloat);
		var leftoverFloat = 0f;
		for (var i = 0; i < stacks; i++) {
			var stack = stackBase;

			leftoverFloat += stackFloat - stackBase;
			if (leftoverFloat >= 1) {
				var extra = Mathf.FloorToInt(leftoverFloat);
				leftoverFloat -= extra;
				stack += extra;
			}

			yield return stack;
		}
	}
	
	private void ThrowInStacks(float amount) {
		// Picks 2 to 4 stacks by the amount's share of max health, e.g. 30 of 100 gives 1.2,
		// clamped to 2; a full max-health amount gives 4.
		var stacks = Mathf.RoundToInt(Mathf.Clamp(4*amount/healthMax.value, 2, 4));

		foreach (var stack in DistributeStacks(stacks, amount)) {
			if (stack > 0) {
				// Picks a random horizontal direction in radians, then turns it into world space.
				var direction = Random.Range(0, 360*Mathf.Deg2Rad);
				var directionVector = new Vector3(Mathf.Sin(direction), 0, Mathf.Cos(direction));
				directionVector = transform.TransformDirection(directionVector);

				var capsuleCollider = GetComponent<CapsuleCollider>();
				if (capsuleCollider == null)
					Debug.LogWarning("Couldn't find capsule collider!", this);
				// Spawns just outside the capsule, at 1.2 times its radius from its center.
				var offset = capsuleCollider != null
					? transform.rotation*capsuleCollider.center + directionVector*(capsuleCollider.radius*1.2f)
					: Vector3.zero;

				var spread = directionVector*0.1f;
				ItemModel.Throw(new Item(type.ToString(), stack), offset, spread, this);
			}
		}
	}

	public override float GetHit(ObjectModel attacker, Vector3 point, float damage, bool isCrit, bool sync = true) {
		// Only players can harvest; other attackers deal nothing.
		if (attacker is Player == false)
			return 0;

		var particlesName = type + "Hit";
		HitParticles.Emit(particlesName, point);

		var punch = Pool.Pop<VisualEffect>("Punch");
		punch.Play(point, null);

		sound.Play(SoundType.Pain, 10);

		var player = attacker as Player;
		lastAttacker = player;
		// Damage from a remote player is applied as given, without rolling any extraction.
		if (!player.isLocal) { // main player controls everything
			health.value -= damage;
			return damage;
		}

		// Rolls the extraction, e.g. 1.6 times a factor of 1.5 gives 2.4 damage, of which floor 2
		// is extracted; at least 1 is always extracted.
		damage = Random.Range(min, max)*GetExtractionFactor(attacker);
		var extracted = Mathf.FloorToInt(damage);
		extracted = Mathf.Max(1, extracted);

		var bonus = healthMax.value*bonusResourceFactor;
		// If this hit would leave no more than the bonus share (20% of max health), it takes all
		// remaining health instead, so the last share is never chipped away by hits.
		if (health.value - damage <= bonus)
			damage = health.value;

		if (player.Equals(Player.local))
			RegisterSteamAchievement(extracted);

		// Any amount the inventory cannot hold is dropped on the ground, and a "full" pop-up is
		// shown instead of the gain.
		var leftover = player.inventory.Add(new Item(type.ToString(), extracted));
		if (leftover == 0) {
			GUICanvasSoul.Instance.InstPopUpWorld(player.transform.position, "+" + extracted, 2f, (int) type, 30,
				2f);
		} else {
			ThrowInStacks(leftover);
			GUICanvasSoul.Instance.InstPopUpWorld(player.transform.position, StringExtention.T("Interface:Full").ToUpper(), 
				2f, -1, 30, 2f);
		}

		health.value -= damage;

		// The synced hit always reports isCrit as false and carries the damage actually applied.
		if (sync) {
			WorldSync.GetHit(new HitData {
					attackerUid = attacker.uid,
					recieverUid = uid,
					point = point,
					damage = damage,
					isCrit = false
				});
		}
		
		return damage;
	}

	/// <summary>
	/// Only the local player's client throws the bonus. E.g. max health 100 and factor 1.5 give 30,
	/// dropped as 2 stacks of 15.
	/// </summary>
	protected void ThrowBonusResource() {
		if (lastAttacker == null || !lastAttacker.Equals(Player.local))
			return;
		
		var bonusAmount = healthMax.value*bonusResourceFactor*GetExtractionFactor(lastAttacker);
		Debug.Log("Throwing bonus resource: " + bonusAmount);
		ThrowInStacks(bonusAmount);
	}
}

public class StoneResource : BaseResource {
	private int maxStone = 500;
	private List<MeshRenderer> states;
	private ParticleSystem particles;
	private new Collider collider;
	private int state;

	protected override void Awake() {
		base.Awake();
		collider = GetComponent<Collider>();

		var rend = GetComponentsInChildren<MeshRenderer>();
		// Renderers are sorted by name, so state index i shows the i-th name in order, with index
		// 0 being the depleted look.
		states = rend.OrderBy(o => o.name).ToList();

		particles = transform.GetComponentInChildren<ParticleSystem>();
	}

	private int NewState() {
		// Maps health onto a state index, rounding up. E.g. 4 meshes and health 200 give 200/500*3
		// = 1.2, so index 2; zero health gives 0.
		return Mathf.CeilToInt(health.value/maxStone*(states.Count - 1));
	}

	public override void Load(ObjectData data) {
		base.Load(data);
		UpdateState();
	}

	private void UpdateState() {
		state = NewState();
		// State 0 is depleted, so it can no longer be hit.
		collider.enabled = (state != 0);
		for (var i = 0; i < states.Count; i++)
			states[i].gameObject.SetActive(i == state);
	}

	protected override void HealtChanged(Stat health) {
		var newState = NewState();
		if (state != newState)
		{
			Debug.Log("Updating stone resource state");
			UpdateState();
			// The particles, sound and bonus only play once the world is fully loaded, so
			// restoring health during loading changes the meshes silently.
			if(World.current.state == WorldState.ReadyAndLoaded)
			{
				particles.Play();
				sound.Play(SoundType.Fall, 10);
				ThrowBonusResource();
			}
		}
		base.HealtChanged(health);
	}

	public override void UpdateHealthOnDeserialize(float health) {
		base.UpdateHealthOnDeserialize(health);
		UpdateState();
	}
}

public class WoodResource : BaseResource {
	private float fallTime = 6, disapperTime = 3;
	private Rigidbody body;
	private new Collider collider;
	private Shaker shaker;
	private Tree tree;
	private Vector3 lastHit;

	protected override void Awake() {
		base.Awake();
		body = GetComponent<Rigidbody>();
		collider = GetComponent<Collider>();
		shaker = GetComponent<Shaker>();
		tree = GetComponentInChildren<Tree>();
	}

	/// <summary>
	/// Resets the physics state on load, because Die leaves the body non-kinematic and Dying turns
	/// off the collider.
	/// </summary>
	public override void Load(ObjectData data) {
		base.Load(data);
		body.isKinematic = true;
		collider.enabled = true;

		if (tree==null)
			tree = transform.GetChild(0).gameObject.AddComponent<Tree>();
	}

	public override float GetHit(ObjectModel attacker, Vector3 hit, float damage, bool isCrit, bool sync = true) {
		// A falling tree ignores further hits.
		if (isDead) return 0;

		lastHit = hit;
		shaker.Shake();
		return base.GetHit(attacker, hit, damage, isCrit, sync);
	}

	public override void Die() {
		base.Die();
		Destroy(tree);
		body.isKinematic = false;

		var attacker = lastAttacker;
		if (lastAttacker != null) {
			// Pushes the trunk at the last hit point away from the attacker, or along world right
			// when no player has hit it.
			body.AddForceAtPosition((lastHit - lastAttacker.transform.position).normalized*50, lastHit);
			if (attacker.equipment.WeaponData == Weapon.hand) {
				MindSystem.Think("FirstWood", attacker);
			}
		} else {
			body.AddForceAtPosition(Vector3.right*50, lastHit);
		}

		ThrowBonusResource();

		StartCoroutine(Dying());
	}

	/// <summary>
	/// The collider stays on for 6 seconds while the tree falls; the tree is removed 3 seconds
	/// after that.
	/// </summary>
	private IEnumerator Dying() {
		yield return new WaitForSeconds(fallTime);
		collider.enabled = false;
		yield return new WaitForSeconds(disapperTime);
		Debug.Log("Removing wood resource after death");
		Remove();
	}

	private void OnTriggerEnter(Collider other) {
		// Plays the falling sound only once the tree is dead.
		if (isDead)
			sound.Play(SoundType.Fall, 10);
	}
}

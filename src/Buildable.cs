/*
 * Building model with up to eight levels, each a child Animator sorted by name, where only the
 * current level's child is active. Upgrade switches the active child, stores the level in
 * data.param and, by default, syncs it through WorldSync. The static Build creates the object
 * data, adds a map icon and sets the level without syncing. It then runs Construction, which
 * restores the base material, waits out the build animation and calls Constructed. Constructed
 * enables the area collider and updates the pathfinding graph.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Buildable : ObjectModel
{
	public bool animateBuild = true;
	public Material prepareMaterial;

    /// <summary>
    /// Caps hasUpgrade even when more costs are defined.
    /// </summary>
    private int maxLevel = 8;

	public Cost[] costs;

	public CapsuleCollider area { get; private set; }
	public Stat experience { get { return Get(StatType.Experience); } }

	/// <summary>
	/// Zero-based level index, where index 0 is level 1.
	/// </summary>
	protected int index;
	public int level { get { return index + 1; } }
	
	/// <summary>
	/// With 3 costs, level 2 has an upgrade, while level 3 does not because it is no longer below
	/// costs.Length.
	/// </summary>
	public bool hasUpgrade { get { return level < costs.Length && level < maxLevel; } }
	/// <summary>
	/// Gives the cost of the next level, or null when there is no entry. For example, index 2 with
	/// 3 costs returns null.
	/// </summary>
	public Cost upgradeCost { get { return costs.Length <= index + 1 ? null : costs[index + 1]; } }

	public Animator current { get { return levels[index]; } }
	protected Animator[] levels;
	protected Material baseMaterial;

	protected override void Awake()
	{
		base.Awake();
		area = GetComponent<CapsuleCollider>();
		levels = GetComponentsInChildren<Animator>();
		// Sorting by name decides which child is which level, so the level children's names must
		// sort in level order.
		levels = levels.OrderBy(l => l.name).ToArray();
		// The loop starts at 1 so that level 1's child stays active.
		for (int i = 1; i < levels.Length; i++)
		{
			levels[i].gameObject.SetActive(false);
		}
		var renderer = (Renderer)GetComponentInChildren<MeshRenderer>();
		if (renderer == null) {
			renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		}
		// Taken from the first MeshRenderer found, or else a SkinnedMeshRenderer, and used to
		// restore the normal look after Prepare.
		baseMaterial = renderer.material;
    }

	public override void Create(PlayerCharacter owner)
	{
		base.Create(owner);
		// The level goes into data.param before the build message is sent.
		data.param = level;
		WorldSync.Build(new BuildData
		{
			uid = uid,
			id = id,
			position = data.position,
			eulerAngles = data.eulerAngles,
			owner = data.owner,
			level = level,
		});
	}

	public bool CanPayBulidCost(PlayerInventory inventory)
	{
		// A building with no costs can always be paid for.
		return costs.Length <= 0 || costs[0].CanPay(inventory);
	}

	public BuildingInfo GetInfo()
	{
		BuildingInfo result = new BuildingInfo();
		result.id = id;
		result.level = level;
		result.uid = uid;
		result.owner = data.owner;
		return result;
	}

	public void SetInfo(BuildingInfo info)
	{
		if (this.level != info.level)
		{
            Upgrade(info.level);
        }
	}
			
    static private void AddIcon(BuildData build)
    {
        var mapController = WildMap.MapController.GetInstance();
        if (mapController == null)
            return;
        // Shelter, Workshop and any id containing Trap or Target get no map icon.
        var showIcon = !(build.id == "Shelter" 
                         || build.id == "Workshop" 
                         || build.id.Contains("Trap") 
                         || build.id.Contains("Target"));
        if (!showIcon)
            return;
        mapController.AddBuilding(build.uid);
    }

	static public void Build(BuildData build)
	{
		var data = build.CreateObjectData();
        AddIcon(build);
		// Returns before setting the level or starting construction when no model exists.
		if (data.model == null) return;
		var building = data.model as Buildable;
		building.Upgrade(build.level, false);
		building.StartCoroutine(building.Construction());
	}

	public override void Load(ObjectData data)
	{
		base.Load(data);
		area.enabled = true;
		SetMaterial(baseMaterial);
		// A param of zero or less loads as level 1.
		Upgrade(data.param <= 0 ? 1 : data.param, false);
	}

	public virtual bool CanUpgrade()
	{
		// The skill checked is the id followed by the next level number, so Shelter at level 2
		// needs the skill Shelter3.
		return Player.local.HasSkill(id + (level + 1).ToString());
	}

	public virtual void Upgrade(int level, bool sync = true)
	{
		// The old level's child is hidden before index changes, and the new one is shown after.
		current.gameObject.SetActive(false);
		index = level - 1;
		current.gameObject.SetActive(true);
		if (current.runtimeAnimatorController != null)
		{
			// Jumps to normalized time 1 of the first state so the level appears in its finished
			// pose.
			current.Play(0, 0, 1f);
		}
		if (data != null)
		{
			data.param = level;
		}
		// Build, Load, Prepare and the static Upgrade pass false, so they send no WorldSync
		// message.
		if (sync) WorldSync.Upgrade(uid, level);
	}

	static public void Upgrade(uint uid, int level)
	{
		ObjectData data = ObjectData.Get(uid);
		if (data == null) return;
		// The level is written to data even when no model exists, so it is kept in data.param.
		data.param = level;
		if (data.model == null) return;
		var buildable = data.model as Buildable;
		buildable.Upgrade(level, false);
	}

	private void SetMaterial(Material material)
	{
		var renderers = current.GetComponentsInChildren<MeshRenderer>();
		foreach (var r in renderers)
		{
			r.material = material;
		}
		var skinnedRenders = current.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (var r in skinnedRenders)
		{
			r.material = material;
		}
	}

	public virtual void Prepare(int level)
	{
		Upgrade(level, false);
		// Until Construction runs, the preview has its area collider off and uses the prepare
		// material.
		area.enabled = false;
		SetMaterial(prepareMaterial);
	}

	public virtual IEnumerator Construction()
	{
		sound.Play(SoundType.Build, 10f);
		SetMaterial(baseMaterial);
		if (animateBuild)
		{
			if (current.runtimeAnimatorController != null)
			{
				current.Play(0);
			}
			// Waits for the length of the current animator state. When animateBuild is false,
			// Constructed runs at once.
			yield return new WaitForSeconds(current.GetCurrentAnimatorStateInfo(0).length);
		}
		Constructed();
	}

	protected virtual void Constructed()
	{
		area.enabled = true;
		// Only a solid area updates the pathfinding graph, and a trigger area leaves it unchanged.
		if(!area.isTrigger)
        {
            AstarPath.active.UpdateGraphs(area.bounds);
        }
	}
}

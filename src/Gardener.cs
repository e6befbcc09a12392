/*
 * Runs one garden bed's interaction. On enable it reads whether the vegetable's first slot is
 * planted, switches between two colliders, and for a planted bed starts a coroutine that sways the
 * polivalka object. Use plays a sound and tries to plant a seed taken from the quest items,
 * passing the vegetable id to the bed's Plants components. It then shows a dialog with the harvest
 * days left, or a hint if no seed was planted. Editor context-menu methods set up the child plant
 * slots: they assign the id, instantiate the stage prefabs and list each slot's state objects.
 */
using UnityEngine;
using System.Collections.Generic;

class Gardener : Usable
{
	[SerializeField] private GameObject polivalka;
	[SerializeField] private Collider fCollider;
	[SerializeField] private Collider sCollider;
	public string VegetableId;
	public GameObject plantsHolder;
	float speed = 0.1f;
	float amp = 1.3f;
	private Sound sound;

	private void Start()
	{
		sound = gameObject.AddComponent<Sound>();
	}

	void OnEnable ()
	{
		// The status key is VegetableId with "0" appended, so id "Carrot" reads "Carrot0";
		// fCollider is active only while not planted, sCollider only once planted.
		fCollider.enabled = (Garden.instance.GetStatus(VegetableId+"0") == VegetableStatus.NotPlanted);
		sCollider.enabled = (Garden.instance.GetStatus(VegetableId+"0") != VegetableStatus.NotPlanted);

		if (Garden.instance.GetStatus(VegetableId+"0") != VegetableStatus.NotPlanted)
		{
			StartCoroutine(PolivalkaMoving());
		}
	}

	System.Collections.IEnumerator PolivalkaMoving()
	{
		Vector3 tempPos = Vector3.zero; 
		// The loop ends on the first frame this component is found disabled.
		while (this.enabled)
		{
			tempPos = polivalka.transform.localPosition;
			// Only local z changes, swinging between -amp and +amp (±1.3); with speed 0.1 one full
			// cycle takes 2π/0.1 ≈ 63 seconds of Time.time.
			tempPos.z = Mathf.Sin(Time.time * speed) * amp;
			polivalka.transform.localPosition = tempPos;
			yield return null;
		}


	}

	bool TryPlantSeed(Player sender)
	{
		QuestSystem questSystem = Singleton<QuestSystem>.GetInstance();
		string seedName = "Seed" + VegetableId;

		// Without a "Seed"+id quest item nothing changes, and Use falls through to the hint
		// dialog.
		if (!questSystem.CheckQuestItem(seedName))
		{
			return false;
		}

		// Consumes the seed, then swaps colliders the same way OnEnable does for a planted bed.
		questSystem.RemoveQuestItem(seedName, true);
		fCollider.enabled = false;
		sCollider.enabled = true;
		sound.Play("TerminalAction", 10, true);
		Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S12UseSeed", false, false);

		// Each active Plants under plantsHolder receives the vegetable id.
		Plants[] plants = plantsHolder.GetComponentsInChildren<Plants>();

		foreach(Plants plant in plants)
		{
			plant.AddPlant(VegetableId);
		}

		MindSystem.Think("S12FirstSeedPlant", sender, true, false, null);
		StartCoroutine(PolivalkaMoving());
		return true;
	}

	public override bool Use(Player sender)
	{
		// Acts only when the base Usable check passes, yet Use returns true either way.
		if (base.Use(sender))
		{
			sound.Play("TerminalAction", 10, true);

			if (TryPlantSeed(sender))
			{
				// Localized "seeds are" text and item name, then on a new line the days-left text
				// with GardenSystem's day count for this vegetable.
				string message = StringExtention.T("Dialog:S12HomeSweetHome:SeedsAre") + " " + StringExtention.T("Item:" + VegetableId) + "\n" + StringExtention.T("Dialog:S12HomeSweetHome:HarvestDaysLeft") + " " + GardenSystem.instance.GetDayCount(VegetableId).ToString();
				GUICanvasSoul.Instance.InstDialog(gameObject, message.ToUpper(), true, 3f, 30f);
			}
			else
			{
				// The first Plants found under plantsHolder decides for the whole bed whether to
				// show the planting hint or the current seed status.
				if(plantsHolder.GetComponentInChildren<Plants>().status == VegetableStatus.NotPlanted)
					GUICanvasSoul.Instance.InstDialog(gameObject, (StringExtention.T("Dialog:S12HomeSweetHome:PlantTheSeeds") + ": " + StringExtention.T("Item:" + VegetableId)).ToUpper(), true, 3f, 30f);
				else
					GUICanvasSoul.Instance.InstDialog(gameObject, (StringExtention.T("Dialog:S12HomeSweetHome:SeedsAre") + " " + StringExtention.T("Item:" + VegetableId)).ToUpper(), true, 3f, 30f);

			}
		}
		return true;
	}

	[ContextMenu("SetVegetableId")]
	public void SetVegetableId()
	{
		// Iterates direct children only, and each child must carry a Plants component.
		foreach (Transform t in plantsHolder.transform)
		{
			Plants plant = t.GetComponent<Plants>();

			plant.vegetableId = VegetableId;
		}

	}

	[ContextMenu("Fill states")]
	public void FillStates()
	{
		foreach (Transform t in plantsHolder.transform)
		{
			Plants plant = t.GetComponent<Plants>();
			// Replaces any existing list with the first three children in order; on a slot that
			// was empty before FillGarden, these are PlantedEarth, id+"1" and id+"2".
			plant.plantStates = new List<GameObject>();

			plant.plantStates.Add(t.GetChild(0).gameObject);
			plant.plantStates.Add(t.GetChild(1).gameObject);
			plant.plantStates.Add(t.GetChild(2).gameObject);
		}

	}
	[ContextMenu("Fill garden")]
	public void FillGarden()
	{
		foreach (Transform t in plantsHolder.transform)
		{
			// Each direct child of plantsHolder gets three instances from Resources/Garden:
			// PlantedEarth and the vegetable's prefabs named id+"1" and id+"2", all at the slot's
			// local origin.
			GameObject obj = Instantiate(Resources.Load<GameObject>("Garden/PlantedEarth"));

			obj.transform.SetParent(t);
			obj.transform.localPosition = Vector3.zero;


			GameObject seed = Instantiate(Resources.Load<GameObject>("Garden/"+VegetableId+"1"));

			seed.transform.SetParent(t);
			seed.transform.localPosition = Vector3.zero;

			GameObject grow = Instantiate(Resources.Load<GameObject>("Garden/"+VegetableId+"2"));

			grow.transform.SetParent(t);
			grow.transform.localPosition = Vector3.zero;

			t.GetComponent<Plants>().GetGrowedItems();
		}
	}
}

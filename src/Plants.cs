/*
 * Mirrors one garden plot whose state lives in Garden.instance under placeId. On enable it shows
 * the growth model for the stored status, subscribes to change notifications and, if the plot is
 * planted, starts a coroutine that polls the status once per second. Using the plot either
 * harvests into the local inventory and syncs the remaining count, or shows a dialog with the days
 * left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class Plants : Usable
{
	public string placeId;
	public VegetableStatus status;
	private IEnumerator growing;
	public string vegetableId;
	public List<GameObject> plantStates;
	public List<GameObject> GrowedItems;
	private WaitForSeconds waitUpdate = new WaitForSeconds(1f);

	[ContextMenu("Get growed items")]
	public void GetGrowedItems()
	{
		GrowedItems = new List<GameObject>();
		// The third child's children, in order, become GrowedItems, which SetGrowedItems indexes
		// by position.
		foreach (Transform transform in base.transform.GetChild(2))
		{
			GrowedItems.Add(transform.gameObject);
		}
	}

    private void Start()
    {
        base.gameObject.AddComponent<DialogCreator>();
    }

    private void OnEnable()
	{
		// For example, vegetableId x at sibling index 3 gives x3, so reordering siblings changes
		// which stored plot this object reads.
		placeId = string.Concat(vegetableId, base.transform.GetSiblingIndex());
		this.SetPlantByStatus();
		Garden.instance.OnChange(placeId, new Garden.VegetableChanged(this.OnChange));
		if (Garden.instance.Has(placeId))
		{
			growing = this.Growing();
		}
		else
		{
			growing = null;
		}
		if (growing != null)
		{
			StartCoroutine(growing);
		}
		base.gameObject.layer = (Garden.instance.GetStatus(placeId) != VegetableStatus.Ungrowed) ? LayerMask.NameToLayer("Usable") : LayerMask.NameToLayer("Default");
	}

	private void OnChange()
	{
		this.SetGrowedItems();
		this.SetPlantByStatus();
	}

	private void OnDisable()
	{
		Garden.instance.UnSubChange(placeId);
		if (growing != null)
		{
			StopCoroutine(growing);
		}
	}

	public override bool Use(Player sender)
	{
		if (Vector3.Distance(sender.transform.position, base.transform.position) > usableDistance)
		{
			return false;
		}
		if (!Garden.instance.Has(placeId))
		{
			return false;
		}
		if (Garden.instance.GetStatus(placeId) == VegetableStatus.Growed)
		{
			Vegetable vegetable = Garden.instance.Get(placeId);
			// Add's result becomes the plot's remaining count; zero empties the plot and resets
			// it.
			int num = Player.local.inventory.Add(new Item(vegetableId, vegetable.count));
			vegetable.count = num;
			this.SetGrowedItems();
			if (num == 0)
			{
				Garden.instance.ResetStatus(placeId, true);
				this.SetPlantByStatus();
			}
			WorldSync.GardenSetItemCount(placeId, vegetable.count);
		}
		else
		{
            // Elapsed days round up: planted at 100, now 250 and a cycle of 100 give 2, so with 5
            // growing days the dialog shows 5 - 2 + 1 = 4.
            int num2 = Mathf.CeilToInt((DayNightControl.Instance.time - Garden.instance.GetTime(placeId)) / DayNightControl.Instance.dayCycleLength);
            string resultAllText = StringExtention.T("Dialog:S12HomeSweetHome:SeedsAre") + " " + StringExtention.T("Item:" + vegetableId)
                + "\n" + StringExtention.T("Dialog:S12HomeSweetHome:HarvestDaysLeft") + " " + (GardenSystem.instance.GetDayCount(vegetableId) - num2 + 1);
            GUICanvasSoul.Instance.InstDialog(gameObject, resultAllText.ToUpper(), true);
		}
		return true;
	}

	private void SetGrowedItems()
	{
		Vegetable vegetable = Garden.instance.Get(placeId);
		for (int i = 0; i < vegetable.maxCount; i++)
		{
			// Item i shows when count is at least i + 1, so a count of 2 shows the first two;
			// GrowedItems needs at least maxCount entries.
			GrowedItems[i].SetActive(vegetable.count >= i + 1);
		}
	}

	private void SetPlantByStatus()
	{
		status = Garden.instance.GetStatus(placeId);
		plantStates.ForEach(delegate(GameObject x)
		{
			x.SetActive(false);
		});
		if (status != VegetableStatus.Ungrowed)
		{
			base.gameObject.layer = LayerMask.NameToLayer("Usable");
			// The status value minus one picks the model, so Ungrowed shows none.
			plantStates[(int)status - 1].SetActive(true);
		}
	}

	public void AddPlant(string vegetableType)
	{
		if (!Garden.instance.Has(placeId))
		{
			Garden.instance.Add(placeId, vegetableType, DayNightControl.Instance.time, true);
			growing = this.Growing();
			StartCoroutine(growing);
		}
	}

	private IEnumerator Growing()
	{
		this.SetGrowedItems();
		while (this.enabled)
		{
			this.status = Garden.instance.GetStatus(this.placeId);
			// Refreshing only when the model for the current status is inactive limits the work to
			// status changes.
			if ((int)this.status - 1 >= 0 && !this.plantStates[(int)this.status - 1].activeSelf)
			{
				if (this.status == VegetableStatus.Growed)
				{
					this.SetGrowedItems();
				}
				this.SetPlantByStatus();
			}
			yield return this.waitUpdate;
		}
		yield break;
	}
}

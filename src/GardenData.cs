/*
 * Garden and kitchen data asset holding crop growth times, crop yields and recipe ingredient
 * lists. It is loaded once from Resources at Data/Kitchen and shared through a static instance,
 * which can also be replaced. Vegetable tracks one planted crop and starts with its full yield.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Kitchen", menuName = "Data/Kitchen", order = 3)]
class GardenSystem : ScriptableObject
{
	const string path = "Data/Kitchen";
	private static GardenSystem _instance;
	public List<GardenItem> items;
	public List<KitchenRecipe> recipes;

	public static GardenSystem instance
	{
		get
		{
			if (_instance == null) _instance = Resources.Load<GardenSystem>(path);
			return _instance;
		}

		set
		{
			_instance = value;
		}
	}

	/// <summary>
	/// Days to grow the crop with this id, or -1 when the id is unknown.
	/// </summary>
	public int GetDayCount(string id)
	{
		GardenItem item = items.Find(x => x.id == id);
		if (item == null) return -1;
		return item.growUpTime;
	}

	/// <summary>
	/// Harvest yield for the id, or -1 when the id is unknown.
	/// </summary>
	public int GetVegetableCount(string id)
	{
		GardenItem item = items.Find(x => x.id == id);
		if (item == null)
			return -1;

		return item.vegetableCount;
	}
}

[System.Serializable]
public class KitchenRecipe
{
	public string id;
	public List <KitchenRecipeItem> items;
}

[System.Serializable]
public class KitchenRecipeItem
{
	public string itemId;
	public int count;
}

[System.Serializable]
public class GardenItem
{
	public string id;
	public int growUpTime;
	public int vegetableCount;
}

[System.Serializable]
public class Vegetable 
{
    public string id;
    public float time;
    public int count;

    /// <summary>
    /// Looked up on each access instead of stored.
    /// </summary>
    public int maxCount { get { return GardenSystem.instance.GetVegetableCount(id); } }

    public Vegetable(string id, float time)
    {
        this.id = id;
        this.time = time;
        count = GardenSystem.instance.GetVegetableCount(id);
    }

    public override string ToString()
    {
        return "ID: " + id + " TIME: " + time + " COUNT: " + count + "/" + maxCount ;
    }
}

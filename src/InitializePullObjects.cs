/*
 * Spawns 4000 copies of a prefab in a row along x, and each frame computes each copy's squared
 * distance to the player in the x-y plane.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitializePullObjects : MonoBehaviour {
	[SerializeField] GameObject pullObject;
	[SerializeField] GameObject player;

	List<GameObject> listOfPullObjects = new List<GameObject>();
	const int count = 4000;
	public void Start()
	{
		GameObject rootPool = new GameObject("RootPullObjects");
		Instantiate(rootPool);
		for(int i = 0; i < count; i++)
		{
			GameObject toPull = Instantiate(pullObject);
			toPull.transform.localPosition = new Vector3(i, 0, 0);
			listOfPullObjects.Add(toPull);
		}
	}

	public void Update ()
	{
		for (int i = 0; i < listOfPullObjects.Count; i++)
		{
			float dist = 0f;
			float centrX = 0f, centrY = 0f, objX = listOfPullObjects[i].transform.localPosition.x, objY = listOfPullObjects[i].transform.localPosition.y;
			centrX = player.transform.localPosition.x;
			centrY = player.transform.localPosition.y;
			// Squared distance skips the square root; for a copy at x 10 and a player at (3, 4) it
			// is 49 + 16 = 65.
			dist = ((centrX - objX) * (centrX - objX) + (centrY - objY) * (centrY - objY));
		}
	}
}

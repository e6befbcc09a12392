/*
 * Coroutine-driven spawner. Spawn waits five seconds and refreshes the local player's
 * ProceduralGridMover graphs. If that player is the zombie spawner, it then creates three random
 * mutants at once and ten more two seconds apart.
 */
using System.Collections;
using UnityEngine;

namespace M4Lab
{
	public class MutantSpawner : MonoBehaviour
	{
		public string[] mutants;
		public void Spawn()
		{
			StartCoroutine(Spawning());
		}

		IEnumerator Spawning()
		{
			yield return YieldContainer.Get(5f);
			var movers = Player.local.GetComponents<ProceduralGridMover>();
			foreach (var c in movers) {
				c.UpdateGraph();
			}
			if (Player.local.zombieSpawner)
			{
				for (int i = 0; i < 3; i++)
				{
					SpawnZombie();
				}
				yield return YieldContainer.Get(2f);
				for (var i = 0; i < 10; i++)
				{
					SpawnZombie();
					yield return YieldContainer.Get(2f);
				}
			}
			yield return null;
		}

		void SpawnZombie()
		{
			var s = mutants[UnityEngine.Random.Range(0, mutants.Length)];
			// The int overload of Random.Range excludes the upper bound, so the X and Z offsets
			// run from -3 to 2.
			var pos = gameObject.transform.position + new Vector3(UnityEngine.Random.Range(-3, 3), 0, UnityEngine.Random.Range(-3, 3));
			new ObjectData(s, pos, Vector3.zero);
		}
	}
}

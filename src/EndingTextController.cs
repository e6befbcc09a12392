/*
 * Destroys its own GameObject five seconds after Start, waiting on a YieldContainer delay.
 */
using System.Collections;
using UnityEngine;

public class EndingTextController : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(this.Showing());
	}

	private IEnumerator Showing()
	{
		yield return YieldContainer.Get(5f);
		Destroy(base.gameObject);
		yield break;
	}
}

/*
 * Places an effect half a unit above its parent; for a parent tagged Enemy it uses the AIDetection
 * object looked up with child priority instead. SetLifeTime then waits the given seconds, calls
 * the optional callback and destroys the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SetIEffectOverHead : MonoBehaviour
{
	public delegate void StunOverDelegate();
	private StunOverDelegate stunOver;

	void 	Start()
	{
		Transform enemyTransform;
		if (transform.parent.tag == StringConstants.Enemy)
			enemyTransform = transform.parent.gameObject.FindComponentInGameObject<AIDetection>(ComponentHelper.SeekPriority.Child).transform;
		else
			enemyTransform = transform.parent;

		Vector3 iEffectPosition = enemyTransform.position;
		iEffectPosition.y += 0.5f;
		transform.position = iEffectPosition;
	}

	public	void	SetLifeTime(float duration, StunOverDelegate _stunOver)
	{
		stunOver = _stunOver;
		StartCoroutine(LifeTime(duration));
	}

	IEnumerator	LifeTime(float duration)
	{
		yield return new WaitForSeconds(duration);

		if (stunOver != null)
			stunOver();
		Destroy(gameObject);
	}
}

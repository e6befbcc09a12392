/*
 * Base for pooled objects. OnPop and OnPush switch the GameObject's active state and keep inPool
 * in step with it. Pushing hands the object back to Pool after a delay.
 */
using UnityEngine;
using System.Collections;

public class PoolObject : MonoBehaviour
{
	public string id;
	public bool inPool{ get; protected set; }

	public virtual void OnPop()
	{
		gameObject.SetActive( true );
		inPool = false;
	}

	public virtual void OnPush()
	{
		gameObject.SetActive( false );
		inPool = true;
	}

	/// <summary>
	/// Meant to run as a coroutine. With the default argument, the object is pushed one second
	/// after the coroutine starts.
	/// </summary>
	public virtual IEnumerator Pushing( float after = 1f )
	{
		yield return new WaitForSeconds( after );
		Pool.Push( this );
	}
}

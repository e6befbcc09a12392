using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared yield instructions, so coroutines don't allocate a new one on every wait. A cached
/// WaitForSeconds only holds its duration, so one instance serves every coroutine waiting as long.
/// </summary>
public static class YieldContainer
{
	public static readonly WaitForEndOfFrame EndOfFrame = new WaitForEndOfFrame();
	public static readonly WaitForFixedUpdate FixedUpdate = new WaitForFixedUpdate();
	// Rendering finishes at the end of the frame.
	public static readonly WaitForEndOfFrame Render = EndOfFrame;
	// Waits one frame.
	public static readonly object Yield = null;

	private static readonly Dictionary<float, WaitForSeconds> waits = new Dictionary<float, WaitForSeconds>();

	public static WaitForSeconds Get(float seconds)
	{
		WaitForSeconds wait;
		if (!waits.TryGetValue(seconds, out wait))
		{
			wait = new WaitForSeconds(seconds);
			waits.Add(seconds, wait);
		}
		return wait;
	}
}

/*
 * Draws a wire sphere of the chosen color and radius at the object's position, either always or
 * only while selected, depending on selectedOnly.
 */
using UnityEngine;

public class DebugRuler : MonoBehaviour
{
	public Color color;
	public float radius;
	public bool selectedOnly;

	private void OnDrawGizmosSelected()
	{
		if (selectedOnly)
		{
			Draw();
		}
	}

	private void OnDrawGizmos()
	{
		if (!selectedOnly)
		{
			Draw();
		}
	}

	private void Draw()
	{
		Gizmos.color = color;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}

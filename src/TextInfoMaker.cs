/*
 * A MonoBehaviour whose only method, Start, has an empty body.
 */
using UnityEngine;

public class TextInfoMaker : MonoBehaviour
{
	private void Start()
	{
	}
}

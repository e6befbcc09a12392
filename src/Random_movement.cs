/*
 * Moves the object each physics step along a random horizontal heading picked at start.
 */
using UnityEngine;

public partial class Random_movement : MonoBehaviour 
{
	Vector3 dir;

	void Start() 
	{
		dir = Quaternion.Euler( 0f, UnityEngine.Random.Range( 0f, 360f ), 0f ) * Vector3.forward;
	}
	
	void FixedUpdate() 
	{
		transform.Translate(dir/20);
	}
}

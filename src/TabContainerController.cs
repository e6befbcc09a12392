/*
 * Contains only empty Start and Update methods, so it adds no behavior.
 */
using UnityEngine;

public class TabContainerController : MonoBehaviour
{
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
}

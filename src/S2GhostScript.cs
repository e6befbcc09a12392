/*
 * Fades a ghost's renderers in a pale tint and destroys the ghost two seconds after it is enabled.
 */
using UnityEngine;

public class S2GhostScript : MonoBehaviour
{

private Renderer[] rend;
private float alpha;
private float startTime;

private void OnEnable ()
{
    rend = GetComponentsInChildren<Renderer>();
    startTime = Time.time;
    alpha = 0f;

	Object.Destroy(gameObject, 2);

}

void Update () 
{
	// PingPong of elapsed/10 with length 0.1 rises to alpha 0.1 at one second and falls back to 0
	// at two, when the object is destroyed.
	alpha =  Mathf.PingPong((Time.time - startTime) / 10, 0.1f)  ;

	foreach(Renderer r in rend)
		{
        r.material.SetColor("_Color", new Color(0.6f, 0.8f, 0.8f, alpha));
		}
}
}

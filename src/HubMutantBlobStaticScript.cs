/*
 * Scales the object from zero to full size over six seconds when BlobGrowth runs as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class HubMutantBlobStaticScript : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }

    public IEnumerator BlobGrowth()
    {
        transform.localScale = Vector3.zero;
        float timeStart = Time.time;
        while (transform.localScale != Vector3.one)
        {
            float timeFrac = (Time.time - timeStart) / 6;
            // Lerp clamps the fraction at 1, so the scale reaches exactly one and the loop ends
            // once six seconds pass; at three seconds the scale is 0.5.
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timeFrac);
            yield return new WaitForEndOfFrame();
        }
    }
}

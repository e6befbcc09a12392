/*
 * Points a projector shadow straight down and grows its orthographic size every frame for three
 * seconds, then destroys it.
 */
using System.Collections;

using UnityEngine;

public class YetiFallingRockShadow : MonoBehaviour
{
    float rocksize = 0.1f;

    void Start()
    {
        transform.rotation = Quaternion.Euler(90, 0, 0);
        StartCoroutine(changeScale(3.0f));
    }

    IEnumerator changeScale (float seconds)
    {
        float elapsedTime = 0;

        while (elapsedTime < seconds)
        {
            GetComponent<Projector>().orthographicSize = rocksize;
            // Growth is 1/3.5 per second, so the size climbs from 0.1 to about 0.96 over three
            // seconds.
            rocksize += Time.deltaTime / 3.5f;
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject, 0.0f);
    }
}

/*
 * Makes a dropped rock fall: it leaves its shadow prefab at the spawn point and falls 100 units in
 * 3 s. On landing it plays a sound at a random pitch and turns off its collider and aura. It then
 * triggers the "Break" animation and sinks 5 more units, and it is destroyed 10 s after landing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YetiFallingRock : MonoBehaviour {

    public GameObject RockShadow;

    void Start()
    {

        Instantiate(RockShadow, transform.position, new Quaternion(0, 0, 0, 0));

        StartCoroutine(MoveOverSeconds(gameObject, transform.position + new Vector3(0, -100, 0), 3));

    }

    void OnEnable()
    {
    }

    public IEnumerator MoveOverSeconds(GameObject objectToMove, Vector3 end, float seconds)
    {
        float elapsedTime = 0;
        Vector3 startingPos = objectToMove.transform.position;

        while(elapsedTime < seconds)
        {
            transform.position = Vector3.Lerp(startingPos, end, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        transform.position = end;

        GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        GetComponent<AudioSource>().Play();
        gameObject.GetComponent<Collider>().enabled = false;
        gameObject.GetComponent<EffectAura>().enabled = false;
        GetComponent<Animator>().SetTrigger("Break");
        // The same coroutine is reused for the slow sink, and Destroy ends it after 10 s.
        StartCoroutine(MoveOverSeconds(gameObject, transform.position + new Vector3(0, -5, 0), 10));
        Destroy(gameObject, 10f);
    }
}

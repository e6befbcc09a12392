/*
 * Removes its own game object 5 s after Start, or as soon as it is disabled, logging the object's
 * name in each case.
 */
using System.Collections;
using UnityEngine;

namespace Hub
{
    public class HubExplosionEffect : MonoBehaviour
    {
        private void Start()
        {
            StartCoroutine(Destroy());
        }
 
        private void OnDisable()
        {
            StopAllCoroutines();
            Destroy(gameObject);
            Debug.Log("aura was desttroyed via OnDisable " + gameObject.name);
        }
 
        private IEnumerator Destroy()
        {
            yield return YieldContainer.Get(5f);
            Destroy(gameObject);
            Debug.Log("aura was desttroyed via numerator" + gameObject.name);
        }
    }
}

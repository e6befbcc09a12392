/*
 * Flare projectile that stops rising above height 30, where its light also starts to fade.
 * Meanwhile the light range widens toward 80, the intensity flickers, and the object destroys
 * itself after 10 seconds.
 */
using UnityEngine;

public class FlareGunBulletScript : MonoBehaviour
{

    Light flarelight;
    float point;
    float countdown;
    float intensityFloat = 1;

    void Start()
    {
        flarelight = GetComponentInChildren<Light>();
    }

    void Update()
    {
        Vector3 currentHeight = transform.position;

        if (currentHeight.y > 30)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        if (flarelight.range < 80)
        {
            point = Time.deltaTime;
            flarelight.range = flarelight.range + point * 25;
        }

        if (transform.position.y > 30)
        {
            // Base intensity falls 0.1 per second, e.g. to 0.5 after 5 s above 30; the random 0.1
            // band above it gives the flicker.
            intensityFloat -= Time.deltaTime/10;
            flarelight.intensity = Random.Range(intensityFloat, intensityFloat + 0.1f);
        }
        else
        {
            flarelight.intensity = Random.Range(intensityFloat, intensityFloat + 0.1f);
        }

        if(countdown > 10)
        {
            Destroy(gameObject);
        }

        countdown = countdown + Time.deltaTime;
    }
}

/*
 * Drives a scripted car sequence through parameterless steps: sounds at the start, snow and a
 * space object switched on, a swap from the first jeep to the second for the camera, a slow fade
 * to black-and-white with a darkening vignette, then fog and end parts for the teleport and a
 * quick reversal of the fades. The two coroutines share the camera's Grayscale and vignette
 * components, and each interpolates from the value it finds, so a later fade picks up where an
 * earlier one stopped.
 */
using UnityEngine;
using System.Collections;

public class CarEvents : MonoBehaviour
{
    public ParticleSystem[] snowParticles;
    public ParticleSystem fog;
    public GameObject[] teleportEndParts;
    public GameObject space;
    public GameObject[] jeep1wheels;
    public GameObject jeep1;
    public GameObject jeep2;

    void Start()
    {
        // jeep2 stays hidden until CameraChange swaps it in.
        jeep2.SetActive(false);
    }

    void AnimStart()
    {
        BackgroundSound.instance.PlaySound ("TheCar", 0f);
        BackgroundSound.instance.PlaySound ("TheCarMusic", 5f);
    }
    void EnableSnowPart()
    {
        space.SetActive(true);
        foreach(ParticleSystem ps in snowParticles)
        {
            ps.gameObject.SetActive(true);
        }
    }
    void CameraChange()
    {
        jeep2.SetActive(true);
        // jeep1 is moved 100 units up rather than deactivated, which takes it out of view.
        jeep1.transform.position += Vector3.up * 100;
        CameraMovement.instance.targetTransform = jeep2.transform;
        foreach (ParticleSystem ps in snowParticles)
        {
            ps.gameObject.SetActive(false);
        }
        foreach (GameObject g in jeep1wheels)
        {
            g.SetActive(false);
        }
    }
    void Death()
    {
        
        CameraMovement.instance.vignette.Color = new Color(0f, 0f, 0f);
        // Both fades run with a speed of 25: each adds deltaTime/25 per frame, so they take
        // roughly 25 seconds to finish.
        StartCoroutine(this.setVignette(true, 25));
        StartCoroutine(this.changeGrayscale(true, 25f));
    }
    void StartTeleport()
    {
        fog.gameObject.SetActive(true);
    }
    void AnimEnd()
    {
        
        foreach(GameObject teleportEndPart in teleportEndParts)
        {
            teleportEndPart.gameObject.SetActive(true);
        }
    }
    void Teleport()
    {
        Invoke("TurnOffSpace", 2f);
        // Stops the slow Death fades so they don't fight the 0.5-second reversal. The Invoke
        // scheduled above is not a coroutine, so it still fires after 2 seconds.
        StopAllCoroutines();
        StartCoroutine(this.changeGrayscale(false, 0.5f));
        StartCoroutine(this.setVignette(false, 0.5f));
        Colorful.Grayscale gr = CameraMovement.instance.GetComponent<Colorful.Grayscale>();
    }
    void TurnOffSpace()
    {
        space.SetActive(false);
        foreach (GameObject teleportEndPart in teleportEndParts)
        {
            teleportEndPart.gameObject.SetActive(false);
        }
    }
    IEnumerator changeGrayscale(bool toGray, float speedOfColorChange)
    {
        Colorful.Grayscale gr = CameraMovement.instance.GetComponent<Colorful.Grayscale>();
        // The luminance weights stay at 0.05 during the fade and are only set to 0.3/0.6/0.115
        // after a fade back to colour finishes.
        gr.RedLuminance = (0.05f);
        gr.GreenLuminance = (0.05f);
        gr.BlueLuminance = (0.05f);
        float time = 0f;
        float curGray = gr.Amount;
        while (time < 1f)
        {
            time += Time.deltaTime / speedOfColorChange;
            // Mathf.Lerp clamps time to 1, so an overshooting last step lands exactly on 0 or 1.
            // For example, with speed 0.5 and 0.02 s frames, time grows by 0.04 per frame and the
            // fade ends after 25 frames.
            gr.Amount = Mathf.Lerp(curGray, !toGray ? 0f : 1f, time);
            yield return new WaitForEndOfFrame();
        }
        if (!toGray)
        {
            gr.RedLuminance = (0.3f);
            gr.GreenLuminance = (0.6f);
            gr.BlueLuminance = (0.115f);
        }
        yield break;
    }
    IEnumerator setVignette(bool state, float speedOfColorChange)
    {
        float time = 0f;
        var value = CameraMovement.instance.vignette.Darkness;
        // The do-while applies at least one step even when time passes 1 on the first frame. The
        // target Darkness is 70 when state is true and 0 when it is false.
        do
        {
            time += Time.deltaTime / speedOfColorChange;
            CameraMovement.instance.vignette.Darkness = Mathf.Lerp(value, !state ? 0f : 70f, time);
            yield return null;
        }
        while (time < 1f);
        yield break;
    }
}

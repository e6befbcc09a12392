/*
 * Plays the broken-jeep scene when a Player collider enters the trigger: the three animators get
 * their Start trigger and the blast particle object is switched on.
 */
using UnityEngine;

public class Q14AnimateBrokenJeep : MonoBehaviour {

    public Animator polki;
    public Animator dveri;
    public Animator brokenJeep;
    public ParticleSystem blast;

	void OnTriggerEnter (Collider other) {
        // Colliders tagged DetectionPlayer are skipped. Every other entry by a Player fires the
        // animation again, because there is no once-only guard.
        if (other.tag == "DetectionPlayer")
            return;

        Player player = other.GetComponent<Player>();
        if (player == null)
            return;

        Invoke("Animation", 0f);
    }

    void Animation ()
    {
        polki.SetTrigger("Start");
        dveri.SetTrigger("Start");
        brokenJeep.SetTrigger("Start");
        blast.gameObject.SetActive(true);
    }

}

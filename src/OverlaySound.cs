/*
 * Plays a one-shot clip at a given position with random pitch and a caller-set maximum distance.
 */
using UnityEngine;

public class OverlaySound : PoolObject {

	AudioSource source;

	void Awake(){
		
		// Play uses this cached AudioSource, so the object must have one.
		source = GetComponent<AudioSource> ();

	}

	public void Play(AudioClip clip, Vector3 position, float distance=10){
		transform.position = position;
		source.maxDistance = distance;
		source.pitch = Sound.RandomPitch ();
		source.PlayOneShot (clip);
		StartCoroutine (Pushing (clip.length));
	}

}

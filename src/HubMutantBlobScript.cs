/*
 * Drives a thrown acid blob: SetTarget launches it on a ballistic arc at a fixed speed, and its
 * first contact with a player or a listed layer, or a four-second timeout, bursts it. A burst
 * stops the body, hides the mesh and plays particles and sound; on a non-client instance it also
 * applies acid and a hit to players within two units and spawns two MutantCrab objects.
 */
using UnityEngine;
using System.Collections;

public partial class HubMutantBlobScript : MonoBehaviour {

	[SerializeField] private float projSpeed = 11;
	private Rigidbody thisRB;
	private float cooldown;
	bool isFlying = false;
	private bool blobDestroyed = false;
	public bool isClient;
	/// <summary>
	/// Identifies the thrower; ObjectData.Get(uid) supplies the model credited with each player
	/// hit.
	/// </summary>
	public uint uid;

	private Vector3 target = Vector3.zero;
	private Vector3 StartPos;

	private Sound sound;

	// Use this for initialization
	void Awake() {

		sound = GetComponent<Sound>();

		StartPos = transform.position;
		thisRB = GetComponent<Rigidbody>();
		// The four-second timeout starts at spawn, so a blob that is never launched, or that
		// misses, still bursts.
		StartCoroutine (DestroyBlobAfter ());
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	IEnumerator DestroyBlobAfter() {
		yield return new WaitForSeconds (4);
		BlobDestruction(uid);
	}

	void SetTarget(Vector3 target) {
		
		isFlying = true;
		thisRB.useGravity = true;
		Vector3 loc = target;
		// The returned angle is negative for an upward shot, so rotating about transform.right by
		// it raises the flat direction.
		float angle = CalcTrajectoryAngle(transform.position, target, projSpeed, 9.8f);
		float thetaDegree = angle * Mathf.Rad2Deg;
		Vector3 lookVecFlat = (loc - transform.position).normalized;
		// Y is dropped so the body faces the target horizontally before the pitch is applied.
		lookVecFlat = new Vector3(lookVecFlat.x, 0, (loc - transform.position).normalized.z);
		transform.rotation = Quaternion.LookRotation(lookVecFlat, Vector3.up);
		Vector3 lookVec = Quaternion.AngleAxis(thetaDegree, transform.right) * lookVecFlat;
		thisRB.velocity = lookVec.normalized * projSpeed;

	}

	float CalcTrajectoryAngle(Vector3 from, Vector3 to, float v, float g) {
		float x = Mathf.Abs((to - from).x);
		float z = Mathf.Abs((to - from).z);

		float dist = Mathf.Abs(Mathf.Sqrt(x * x + z * z));
		float y = (to - from).y;




		float v_2 = v * v;
		float v_4 = v_2 * v_2;
		// Discriminant of the launch-angle formula; the minus root picks the flatter arc. Example:
		// v 11, g 9.8, level target 10 away gives root 14641 − 9604 = 5037, then atan2(121 − 71,
		// 98) ≈ 27°, returned as about −0.47 rad.
		float root = v_4 - g * (g * dist * dist + 2.0f * y * v_2);
		// A negative root means the target is out of reach at this speed, so a fixed 10° upward
		// tilt is used instead.
		if (root < 0)
			return -10.0f * Mathf.Deg2Rad;

		float t = -Mathf.Atan2(v_2 - Mathf.Sqrt(root), g * dist);

		return t;
	}

	void OnTriggerEnter(Collider collider) {

		// Contacts are ignored until SetTarget has launched the blob.
		if (isFlying) {
			if (collider.gameObject.tag == "Player") {
				BlobDestruction (uid, collider.gameObject.transform.position);
			}
			else if (collider.gameObject.layer == 8 || //Ground layer
			        collider.gameObject.layer == 9 || //Object layer
			        collider.gameObject.layer == 23 || //IgnoreCamera layer
			        collider.gameObject.layer == 28) { //InvItem layer
				BlobDestruction (uid);
			}
		}
	}

	void BlobDestruction(uint uid) {
		if (!blobDestroyed) {
			thisRB.useGravity = false;
			thisRB.velocity = Vector3.zero;
			GetComponentInChildren<ParticleSystem> ().Play ();
			GetComponent<MeshRenderer> ().enabled = false;
			BackgroundSound.instance.PlaySound ("BlobDestroy", 0.0f);

			if (!isClient) {

				Collider[] colliders = Physics.OverlapSphere (transform.position, 2);
				foreach (Collider c in colliders) {
					if (c.gameObject.tag == "Player") {
						if (c.GetComponent<Actor> () != null) {
							c.GetComponent<Actor> ().AddEffect ("Acid", true);
							// Acid is applied to every nearby player, but damage only when the
							// thrower's data and model are found.
							ObjectData object_Data = ObjectData.Get (uid);
							if (object_Data != null && object_Data.model != null) {
								c.GetComponent<ObjectModel> ().GetHit (object_Data.model, transform.position, 20, false, true);

							}
						}
					}
				}

				// Each coordinate takes a fresh insideUnitCircle sample, so crabs land within one
				// unit of the burst on each axis.
				Vector3 blobPos = new Vector3 (transform.position.x + Random.insideUnitCircle.x, transform.position.y, transform.position.z + Random.insideUnitCircle.y);
				new ObjectData ("MutantCrab", blobPos, Vector3.zero, default(PlayerCharacter), 0, null, true, float.MinValue, int.MinValue);
				blobPos = new Vector3 (transform.position.x + Random.insideUnitCircle.x, transform.position.y, transform.position.z + Random.insideUnitCircle.y);
				new ObjectData ("MutantCrab", blobPos, Vector3.zero, default(PlayerCharacter), 0, null, true, float.MinValue, int.MinValue);
			}
			Destroy (gameObject, 3.0f);
		}
		// Only the first call bursts; later calls from the timeout or other contacts do nothing.
		blobDestroyed = true;
	}

	/// <summary>
	/// Same burst as above, but crabs are placed at the player's height with a random whole-degree
	/// yaw.
	/// </summary>
	void BlobDestruction(uint uid, Vector3 targetPos) {
		if (!blobDestroyed) {
			thisRB.useGravity = false;
			thisRB.velocity = Vector3.zero;
			GetComponentInChildren<ParticleSystem> ().Play ();
			GetComponent<MeshRenderer> ().enabled = false;
			BackgroundSound.instance.PlaySound ("BlobDestroy", 0.0f);


			if (!isClient) {

				Collider[] colliders = Physics.OverlapSphere (transform.position, 2);
				foreach (Collider c in colliders) {
					if (c.gameObject.tag == "Player") {
						if (c.GetComponent<Actor> () != null) {
							c.GetComponent<Actor> ().AddEffect ("Acid", true);
							ObjectData object_Data = ObjectData.Get (uid);
							if (object_Data != null && object_Data.model != null) {
								c.GetComponent<ObjectModel> ().GetHit (object_Data.model, transform.position, 20, false, true);

							}
						}
					}
				}


				Vector3 blobPos = new Vector3 (transform.position.x + Random.insideUnitCircle.x, targetPos.y, transform.position.z + Random.insideUnitCircle.y);
				new ObjectData ("MutantCrab", blobPos, new Vector3(0, Random.Range(0,360), 0), default(PlayerCharacter), 0, null, true, float.MinValue, int.MinValue);
				blobPos = new Vector3 (transform.position.x + Random.insideUnitCircle.x, targetPos.y, transform.position.z + Random.insideUnitCircle.y);
				new ObjectData ("MutantCrab", blobPos, new Vector3(0, Random.Range(0,360), 0), default(PlayerCharacter), 0, null, true, float.MinValue, int.MinValue);
			}
			Destroy (gameObject, 3.0f);
		}
		blobDestroyed = true;
	}
}

/*
 * Keeps a creature tethered to the post where it starts. Start records the current position and
 * facing as the post and begins a half-second loop. While the creature is active and farther than
 * maxDistance from the post, the loop waits on the creature's return call. When no local player is
 * within 60 units and the creature is still too far, it is teleported to the post both locally and
 * through WorldSync. Re-enabling restarts the loop, and disabling performs the same out-of-range
 * teleport once.
 */
using UnityEngine;
using System.Collections;
public partial class AIGuard : MonoBehaviour 
{
	private Creature creature;
	public float maxDistance = 10;

	private WaitForSeconds waitUpdate = new WaitForSeconds (0.5f);
	private float detectionReduction = 10;
	private Coroutine distanceRoutine;
	private Vector3 target;
	private Vector3 direction;

    void Awake()
	{
		creature = GetComponent<Creature> ();
	}

	void Start()
	{
		target = transform.position;
		direction = transform.forward;

        distanceRoutine = StartCoroutine(DistanceChecking());
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start, so on first enable distanceRoutine is still null and
        // only Start launches the loop.
        if (distanceRoutine != null)
        {
            StopCoroutine(distanceRoutine);
            distanceRoutine = StartCoroutine(Restarting());
        }
    }

    // A pooled guard is enabled before its data loads; like Start, it takes its post a frame later.
    IEnumerator Restarting()
    {
        yield return null;
        target = transform.position;
        direction = transform.forward;
        yield return DistanceChecking();
    }

    private bool OverMaxDistance()
    {
        return Vector3.Distance(creature.position,target) > maxDistance;
    }

	void OnDisable()
    {
        if (creature.active)
        {
            var nearPlayers = Physics.OverlapSphere(creature.transform.position, 60f, EntityType.LocalPlayer.ToLayer());

            if (nearPlayers.Length == 0 && OverMaxDistance())
            {
                SetPosition(creature.uid, target);
                WorldSync.SetPosition(creature.uid, target);
            }
        }
    }

    IEnumerator DistanceChecking()
    {
        while (enabled)
        {
            if(creature.active && OverMaxDistance())
            {
                yield return creature.ReturnCall(target);
            }

            var nearPlayers = Physics.OverlapSphere(creature.transform.position, 60f, EntityType.LocalPlayer.ToLayer());

            // This is the same distance test as OverMaxDistance, but it also runs when the
            // creature is inactive.
            if (nearPlayers.Length == 0 && Vector3.Distance(creature.position, target) > maxDistance)
            {
                SetPosition(creature.uid, target);
                WorldSync.SetPosition(creature.uid, target);
                // Together with the wait below, this gives a full second before the next check
                // after a teleport.
                yield return waitUpdate;
            }

            yield return waitUpdate;
        }
    }

    public static void SetPosition(uint uid,Vector3 target)
    {
        var data = ObjectData.Get(uid);

        // The name text is removed before data is checked, so this happens even when uid has no
        // object data.
        var playerCreature = DomesticateCreaturesManager.GetInstance().GetCreatureHolder(uid);
        if(playerCreature != null)
        {
            playerCreature.DestroyNameTextMesh();
        }

        if (data == null)
        {
            return;
        }

        // Without a model, the data itself is moved. With a model, the model is moved instead, and
        // a creature also has its path and current node cleared.
        if (data.model == null)
        {
            data.Move(target);
            return;
        }

        data.model.position = target;

        if (data.model is Creature)
        {
            var c = (Creature)data.model;
            c.ClearPath();
            c.ClearNode();
        }
    }
}

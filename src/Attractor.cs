/*
 * Tells AI creatures how strongly this object draws them, looking up the enemy's id in a
 * serialized list to get per-enemy detection radii and a target type. A disabled component reports
 * radius zero. An enemy that is not in the list gets the default radius and a Neutral target type.
 * The target type is rolled with a seed built from both objects' uids, so the same pair of objects
 * always gets the same answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Attractor : MonoBehaviour
{
    private ObjectModel _model;

    public ObjectModel Model
	{
		get 
        {
			// Looks up the ObjectModel on first access and caches it.
			return _model ?? (_model = GetComponent<ObjectModel>());
		}
	}

    [SerializeField]
    [Range(0.1f, 50)]
    private float _defaultRadius = 10f;

    [SerializeField]
    private List<AttractorEnemy> Enemies;
    
    public bool Domesticate = false;
    public bool CanBeEaten = false;

    public float GetRadiusForEnemy(AIDetectionType enemyDetection, string enemyId)
    {
        if (!enabled)
        {
            return 0f;
        }

        // The first entry whose ID matches is used, and any later duplicates of that ID are
        // ignored.
        var enemy = Enemies.FirstOrDefault(e => e.ID.Equals(enemyId));
        if (enemy == null)
        {
            return _defaultRadius;
        }

        switch (enemyDetection)
        {
            case AIDetectionType.Vision:
                return enemy.VisionRadius;
            case AIDetectionType.Smell:
                return enemy.SmellRadius;
            default:
                Debug.LogError("Unknonwn detection type: " + enemyDetection);
                return 0f;
        }
    }

    public TargetType GetTargetTypeForEnemy(ObjectModel enemy)
    {
        var attractor = Enemies.FirstOrDefault(e => e.ID.Equals(enemy.id));
        if (attractor == null)
        {
            return TargetType.Neutral;
        }

        // An edible object whose entry is EasyEnemy is treated as Neutral while it is more than 20
        // units from the local player.
        if (attractor.Type == TargetType.EasyEnemy && CanBeEaten &&
            Vector3.Distance(Player.local.transform.position, transform.position) > 20)
        {
            return TargetType.Neutral;
        }

        // Seeding with the sum of the two uids makes the roll fixed for each pair. For example,
        // uids 5 and 7 give seed 12, which produces the same first NextDouble on every call.
        var rnd = new System.Random((int) (Model.uid + enemy.uid));
        var nextValue = rnd.NextDouble();
        // NextDouble is in [0, 1), so a Probability of 1 always returns the type and a Probability
        // of 0 never does.
        if (nextValue < attractor.Probability)
            return attractor.Type;
        return TargetType.Neutral;
    }
}

[Serializable]
public class AttractorEnemy
{
    public string ID;
    public TargetType Type;

    [Range(0.1f, 50)]
    public float VisionRadius;

    [Range(0.1f, 50)]
    public float SmellRadius;

    [Header("This is INVERSE probability; actual probability is 1 - InverseProbability")]
    [Tooltip("This is INVERSE probability; actual probability is 1 - InverseProbability")]
    [Range(0, 1)]
    public float InverseProbability;

    /// <summary>
    /// The value is stored inverted. With InverseProbability 0.25 the getter returns 0.75, and
    /// setting 0.75 writes 0.25 back.
    /// </summary>
    public float Probability
    {
        get { return 1 - InverseProbability; }
        set { InverseProbability = 1 - value; }
    }
}

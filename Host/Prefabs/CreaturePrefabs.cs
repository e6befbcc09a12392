// The creature prefabs ("Prefabs/Creatures/<id>", PrefabStorage group "Creatures"): a Creature walking by the Seeker's path, with its vision,
// stats and drops; and the Attractor on the player prefab that tells each creature what the player is to it.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Host
{
    public static class CreaturePrefabs
    {
        public static void Build()
        {
            Creature("Wolf", 30, new[] { ("Meat", 100), ("Leather", 50) });
            var attractor = PlayerPrefab.Player.AddComponent<Attractor>();
            attractor.Set("Enemies", new List<AttractorEnemy>
            {
                new AttractorEnemy { ID = "Wolf", Type = TargetType.EasyEnemy, VisionRadius = 10, SmellRadius = 15 },
            });
        }

        static global::Creature Creature(string id, float health, (string Id, int Chance)[] drops)
        {
            GameObject root = EngineLoop.NewPrefab(id);
            root.tag = "Enemy";
            root.layer = 14;
            // Vision first: the creature reads its detection in Awake.
            root.Child("Detection", typeof(SphereCollider), typeof(AIDetection));
            root.AddComponent<Animator>();
            root.AddComponent<CapsuleCollider>();
            root.AddComponent<BoxCollider>();
            root.AddComponent<Rigidbody>().isKinematic = true;
            root.AddComponent<Seeker>();
            root.AddComponent<SimpleSmoothModifier>();
            root.AddComponent<Ragdoll>();
            root.AddComponent<CreatureControl>();
            root.AddComponent<Attractor>().Set("Enemies", new List<AttractorEnemy>());
            var creature = root.AddComponent<global::Creature>();
            creature.id = id;
            creature.stats = new List<Stat>
            {
                Value(StatType.Health, health), Value(StatType.HealthMax, health), Value(StatType.Speed, 100), Value(StatType.Detection, 10),
                Value(StatType.AttackRange, 2), Value(StatType.SprintRange, 10), Value(StatType.EscapeHealth, health / 5),
                Value(StatType.DamageMin, 5), Value(StatType.DamageMax, 5), Value(StatType.Experience, 10), Value(StatType.Satiety, 50),
            };
            creature.drops = new List<ItemDrop>();
            foreach (var (item, chance) in drops)
            {
                creature.drops.Add(new ItemDrop { id = item, chance = chance, type = DropType.Item });
            }
            EngineLoop.RegisterResource("Prefabs/Creatures/" + id, creature);
            return creature;
        }

        static Stat Value(StatType type, float value) => new Stat(type) { value = value };
    }
}

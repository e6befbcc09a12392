// The networked prefabs: the player ("Prefabs/Multiplayer/MultiplayerPrefabs/<characterId>", spawned by MultiplayerManager.SpawnPlayer)
// and the MultiplayerManager the start-game window creates.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Host
{
    public static class PlayerPrefab
    {
        public const string Path = "Prefabs/Multiplayer/MultiplayerPrefabs/";

        public static GameObject Player { get; private set; }
        public static MultiplayerManager MultiplayerManager { get; private set; }

        /// <summary>The character the default player prefab plays (its id names the character; Profile.player names the prefab).</summary>
        public const string Character = "William";

        public static void Build()
        {
            Player = BuildPlayer(global::Profile.player);
            EngineLoop.RegisterResource(Path + global::Profile.player, Player);
            MultiplayerManager = BuildMultiplayerManager();
        }

        static GameObject BuildPlayer(string id)
        {
            GameObject root = EngineLoop.NewPrefab(id);
            root.tag = "Player";
            root.layer = LayerMask.NameToLayer("Player");

            // Children first (a prefab's children stay asleep), then the components.
            // The model: its Animator, and the helper that takes its animation events (hits, shots, throws, standing up).
            GameObject model = root.Child("Model", typeof(Animator), typeof(AnimationHealper));
            // The foot bones FootSteps watches (named with "Platform"), each stepping small prints.
            var steps = model.AddComponent<FootSteps>();
            foreach (string foot in new[] { "LeftFootPlatform", "RightFootPlatform" })
            {
                steps.feet.Add(model.Child(foot).transform);
                steps.isStepped.Add(true);
                steps.forms.Add(StepForm.Small);
            }
            root.Child("Dihanie", typeof(ParticleSystem));
            GameObject detection = root.Child("Detection", typeof(SphereCollider));
            detection.AddComponent<PlayerDetection>();
            GameObject palmRight = root.Child("PalmRight");
            GameObject palmLeft = root.Child("PalmLeft");
            TextMesh name = root.Child("Name", typeof(TextMesh)).GetComponent<TextMesh>();
            name.gameObject.SetActive(false);
            // The figure the equipment window shows, with its own camera and light.
            GameObject overview = root.Child("PlayerOverview");
            overview.Child("Camera", typeof(Camera));
            overview.Child("Light", typeof(Light));

            root.AddComponent<NetworkIdentity>();
            root.AddComponent<NetworkTransform>();
            root.AddComponent<CharacterController>();
            root.AddComponent<Rigidbody>().isKinematic = true;
            root.AddComponent<BoxCollider>().enabled = false;
            root.AddComponent<Ragdoll>();
            var player = root.AddComponent<global::Player>();
            player.id = Character;
            player.stats = Stats();
            player.baseEffects.Add("Starvation");
            root.AddComponent<PlayerControl>();
            root.AddComponent<PlayerKeyboardInput>();
            var equipment = root.AddComponent<PlayerEquipment>();
            equipment.palmRight = palmRight.transform;
            equipment.palmLeft = palmLeft.transform;
            root.AddComponent<PlayerInventory>();
            root.AddComponent<Builder>()
                .Set("selectionPrefab", Indicator("Selection").GetComponent<RectTransform>())
                .Set("correctPrefab", Indicator("Correct"))
                .Set("incorrectPrefab", Indicator("Incorrect"));
            root.AddComponent<PlayerPicker>().Set("playerName", name);
            root.AddComponent<Transport>();
            root.AddComponent<WorldSync>();
            root.AddComponent<AnimationSerializer>();
            root.AddComponent<StatSynchronization>();
            root.AddComponent<PlayerRotationSerializer>();
            root.AddComponent<PlayerOverviewController>().playerOverviewObject = overview;
            // The A* graphs (ground, underground, laboratory) follow the player; AIGrid enables the current one.
            for (int graph = 0; graph < 3; graph++)
            {
                var mover = root.AddComponent<ProceduralGridMover>();
                mover.graphId = graph;
                mover.enabled = graph == 0;
            }
            root.AddComponent<MindCreator>();
            root.AddComponent<DialogCreator>();
            return root;
        }

        /// <summary>Every player stat from DamageMin to SteelStore (Player.Reset makes those to StaminaMax; Item.max reads the store stats), with the prefab's values.</summary>
        static List<Stat> Stats()
        {
            var values = new Dictionary<StatType, float>
            {
                { StatType.DamageMin, 1 }, { StatType.DamageMax, 3 }, { StatType.DamageModifier, 100 }, { StatType.CritChance, 5 },
                { StatType.CritModifier, 150 }, { StatType.AttackRange, 1.5f }, { StatType.RangeModifier, 100 }, { StatType.Detection, 10 },
                { StatType.Speed, 100 }, { StatType.SprintRange, 5 }, { StatType.SprintStamina, 10 }, { StatType.StrongAttackStaminaCharge, 20 },
                { StatType.StrongAttackStaminaCost, 30 }, { StatType.TargetLockDistance, 10 }, { StatType.SkillLearning, 100 },
                { StatType.ItemDurability, 100 }, { StatType.BuildCost, 100 }, { StatType.CraftCost, 100 }, { StatType.WoodExtraction, 1 },
                { StatType.StoneExtraction, 1 }, { StatType.Slots, 8 }, { StatType.Health, 100 }, { StatType.HealthMax, 100 },
                { StatType.Satiety, 70 }, { StatType.SatietyMax, 100 }, { StatType.Warm, 100 }, { StatType.WarmMax, 100 },
                { StatType.Stamina, 100 }, { StatType.StaminaRecovery, 10 }, { StatType.StaminaMax, 100 },
            };
            var stats = new List<Stat>();
            for (var type = StatType.DamageMin; type <= StatType.SteelStore; type++)
            {
                var stat = new Stat(type);
                stat.value = values.TryGetValue(type, out float v) ? v : 0;
                stats.Add(stat);
            }
            return stats;
        }

        /// <summary>The builder's placement marks (it instantiates one of each).</summary>
        static GameObject Indicator(string name)
        {
            GameObject go = Wire.UIPrefab(name);
            return go;
        }

        static MultiplayerManager BuildMultiplayerManager()
        {
            GameObject root = EngineLoop.NewPrefab("MultiplayerManager");
            root.AddComponent<NATTraversal.NATHelper>();
            root.AddComponent<WaitConnectingNewManager>();
            var manager = root.AddComponent<global::MultiplayerManager>();
            root.AddComponent(Wire.GameType("MultiplayerManagerDebugger"));
            manager.loadingController = UiPrefabs.LoadingCanvas;
            return manager;
        }
    }
}

// The creature prefabs ("Prefabs/Creatures/<id>", PrefabStorage group "Creatures"): a Creature walking by the Seeker's path, with its vision,
// stats and drops; and the Attractor on the player prefab that tells each creature what the player is to it.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class CreaturePrefabs
    {
        static GameObject s_DomesticateButton, s_NameWindow;

        public static void Build()
        {
            Creature<global::Creature, CreatureControl>("Wolf", 30, new[] { ("Meat", 100), ("Leather", 50) });
            Deer();
            Creature<YetiCreature, YetiCreatureControl>("Yeti", 300, new[] { ("Leather", 100) }).YetiRock = YetiRock();
            Sentinel();
            Smokeguy();
            HubMutant();
            Creature<CrabDeath, CreatureControl>("MutantCrab", 10, new (string, int)[0]);
            Creature<FrostguyCreature, CreatureControl>("Frostguy", 50, new (string, int)[0]);
            var attractor = PlayerPrefab.Player.AddComponent<Attractor>();
            attractor.Set("Enemies", new List<AttractorEnemy>
            {
                new AttractorEnemy { ID = "Wolf", Type = TargetType.EasyEnemy, VisionRadius = 10, SmellRadius = 15 },
                new AttractorEnemy { ID = "Deer", Type = TargetType.HardEnemy, VisionRadius = 10, SmellRadius = 15 },
                new AttractorEnemy { ID = "Yeti", Type = TargetType.EasyEnemy, VisionRadius = 20, SmellRadius = 20 },
                new AttractorEnemy { ID = "Sentinel", Type = TargetType.EasyEnemy, VisionRadius = 20, SmellRadius = 20 },
                new AttractorEnemy { ID = "HubMutant", Type = TargetType.EasyEnemy, VisionRadius = 20, SmellRadius = 20 },
                new AttractorEnemy { ID = "MutantCrab", Type = TargetType.EasyEnemy, VisionRadius = 10, SmellRadius = 10 },
                new AttractorEnemy { ID = "Smokeguy", Type = TargetType.EasyEnemy, VisionRadius = 20, SmellRadius = 20 },
                new AttractorEnemy { ID = "Frostguy", Type = TargetType.EasyEnemy, VisionRadius = 20, SmellRadius = 20 },
            });
            // Meat is food that tames: a wolf that eats it offers to be tamed.
            var meat = Resources.Load<GameObject>("Prefabs/Items/Meat").AddComponent<Attractor>();
            meat.Domesticate = meat.CanBeEaten = true;
            meat.Set("Enemies", new List<AttractorEnemy>
            {
                new AttractorEnemy { ID = "Wolf", Type = TargetType.EasyEnemy, VisionRadius = 10, SmellRadius = 15 },
            });
            BuildTaming();
        }

        /// <summary>The taming button over a friendly creature (click "DomesticateButton(Clone)"), the pet naming window
        /// (click PetNameInput, type the name, click PetNameOkButton or PetNameCloseButton).</summary>
        static void BuildTaming()
        {
            s_DomesticateButton = Wire.UIPrefab("DomesticateButton");
            s_DomesticateButton.AddComponent<Image>();
            var button = s_DomesticateButton.AddComponent<Button>();
            button.onClick.AddListener(s_DomesticateButton.AddComponent<DomesticateButton>().Press);

            s_NameWindow = Wire.UIPrefab("CreatureNameWindow");
            var input = s_NameWindow.UI<InputField>("PetNameInput");
            input.characterLimit = 20;
            var window = s_NameWindow.AddComponent<CreatureNameWindow>().Set("_characterCount", s_NameWindow.UI<Text>("Count")).Set("_inputField", input);
            EditCall.OnValueChanged(input, window, "OnEdit");
            s_NameWindow.Button("PetNameOkButton", window.OnButton);
            s_NameWindow.Button("PetNameCloseButton", window.OnCloseButton);
        }

        public static void SetInto(GUICanvasSoul soul)
        {
            soul.domesticateButtonObject = s_DomesticateButton;
            soul.creatureNameWindowObject = s_NameWindow;
        }

        static T Creature<T, TControl>(string id, float health, (string Id, int Chance)[] drops) where T : global::Creature where TControl : CreatureControl
        {
            GameObject root = EngineLoop.NewPrefab(id);
            root.tag = "Enemy";
            root.layer = 14;
            // Vision first: the creature reads its detection in Awake.
            root.Child("Detection", typeof(SphereCollider), typeof(AIDetection));
            // The body: its material is tinted (the yeti's rage) and its dust plays (the yeti's landing).
            root.Child("Model", typeof(MeshRenderer), typeof(ParticleSystem));
            root.AddComponent<Animator>();
            root.AddComponent<CapsuleCollider>();
            root.AddComponent<BoxCollider>();
            root.AddComponent<Rigidbody>().isKinematic = true;
            root.AddComponent<Seeker>();
            root.AddComponent<SimpleSmoothModifier>();
            root.AddComponent<Ragdoll>();
            root.AddComponent<TControl>();
            root.AddComponent<Attractor>().Set("Enemies", new List<AttractorEnemy>());
            var creature = root.AddComponent<T>();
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

        /// <summary>The deer: it runs from the player; a carrot it eats makes it offer to be tamed (a tamed deer pulls the sleigh).</summary>
        static void Deer()
        {
            Creature<global::Creature, CreatureControl>("Deer", 20, new[] { ("Meat", 100), ("Leather", 50) });
            var carrot = Resources.Load<GameObject>("Prefabs/Items/Carrot").AddComponent<Attractor>();
            carrot.Domesticate = carrot.CanBeEaten = true;
            carrot.Set("Enemies", new List<AttractorEnemy>
            {
                new AttractorEnemy { ID = "Deer", Type = TargetType.EasyEnemy, VisionRadius = 10, SmellRadius = 15 },
            });
        }

        /// <summary>A rock the yeti's roar drops from the sky: it falls onto its shadow and hurts the player under it by its aura.</summary>
        static GameObject YetiRock()
        {
            GameObject shadow = EngineLoop.NewPrefab("RockShadow");
            shadow.AddComponent<Projector>();
            shadow.AddComponent<YetiFallingRockShadow>();
            GameObject rock = EngineLoop.NewPrefab("YetiRock");
            rock.AddComponent<AudioSource>();
            rock.AddComponent<SphereCollider>();
            var aura = rock.AddComponent<EffectAura>();
            aura.effectId = "YetiRock";
            aura.target = AuraTarget.Player;
            rock.AddComponent<Animator>();
            rock.AddComponent<YetiFallingRock>().RockShadow = shadow;
            return rock;
        }

        /// <summary>The sentinel: arms it throws acid blobs from, and the sparks, summon and death particles its control plays.</summary>
        static void Sentinel()
        {
            var sentinel = Creature<SentinelCreature, SentinelCreatureControl>("Sentinel", 500, new (string, int)[0]);
            GameObject root = sentinel.gameObject;
            sentinel.RArm = root.Child("RArm").transform;
            sentinel.LArm = root.Child("LArm").transform;
            var control = root.GetComponent<SentinelCreatureControl>();
            control.RightArm = sentinel.RArm;
            control.LefttArm = sentinel.LArm;
            sentinel.groundSlam = control.GroundSlam = root.Child("GroundSlam", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            control.Electricity = root.Child("Electricity", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            control.DeathParticle = root.Child("DeathParticle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            control.Summon = root.Child("Summon", typeof(ParticleSystem)).GetComponent<ParticleSystem>();

            GameObject blob = EngineLoop.NewPrefab("SentinelBlob");
            var start = blob.Child("StartParticle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var death = blob.Child("DeathParticle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            blob.AddComponent<Rigidbody>();
            blob.AddComponent<SphereCollider>();
            blob.AddComponent<AudioSource>();
            blob.AddComponent<Sound>();
            var script = blob.AddComponent<SentinelBlobScript>();
            script.StartParticle = start;
            script.DeathParticle = death;
            script.effectId = "Acid";
            sentinel.SentinelBlob = blob;

            // What is left of the sentinel: the ghoul, a terminal that speaks its last words.
            GameObject ghoul = EngineLoop.NewPrefab("Ghoul");
            ghoul.AddComponent<Rigidbody>().isKinematic = true;
            ghoul.AddComponent<BoxCollider>();
            ghoul.AddComponent<Animator>();
            ghoul.AddComponent<Ragdoll>();
            ghoul.AddComponent<GhoulmannScript>();
            control.Ghoul = ghoul;
        }

        /// <summary>The phantom the sentinel summons: a short-lived hunter whose smoke chills the player near it; it shrinks away on death.</summary>
        static void Smokeguy()
        {
            var smokeguy = Creature<SmokeguyCreature, CreatureControl>("Smokeguy", 30, new (string, int)[0]);
            smokeguy.mesh = smokeguy.transform.Find("Model");
            smokeguy.death = smokeguy.gameObject.Child("Death", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            smokeguy.auraEffects.Add(new AuraEffect { id = "Smokeguy", range = 5, target = AuraTarget.Player });
        }

        /// <summary>The hub mutant: an acid blob grows on its ribs, moves to its arm and is thrown (its copy flies, bursts and hatches crabs).</summary>
        static void HubMutant()
        {
            var mutant = Creature<HubMutantCreature, HubMutantCreatureControl>("HubMutant", 200, new (string, int)[0]);
            GameObject root = mutant.gameObject;
            var control = root.GetComponent<HubMutantCreatureControl>();
            mutant.Arm = control.Arm = root.Child("Arm").transform;
            control.Rib = root.Child("Rib").transform;
            control.Rib.gameObject.Child("Blob", typeof(HubMutantBlobStaticScript));

            GameObject blob = EngineLoop.NewPrefab("HubMutantBlob");
            blob.Child("Burst", typeof(ParticleSystem));
            blob.AddComponent<Rigidbody>();
            blob.AddComponent<SphereCollider>();
            blob.AddComponent<MeshRenderer>();
            blob.AddComponent<AudioSource>();
            blob.AddComponent<Sound>();
            blob.AddComponent<HubMutantBlobScript>();
            mutant.HubMutantBlob = blob;
        }

        static Stat Value(StatType type, float value) => new Stat(type) { value = value };
    }
}

// The item prefabs ("Prefabs/Items/<id>", the PrefabStorage group "Items"): an ItemModel with its type, stack size, health stats and icon, its body and the usable that picks it up (a bag's use opens it).
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Every item goes through Model, which registers it under "Prefabs/Items/&lt;id&gt;", for
    /// example "Prefabs/Items/Wood".
    /// </summary>
    public static class ItemPrefabs
    {
        // id, type, stack size
        static readonly (string Id, ItemType Type, int Max)[] Items =
        {
            ("Wood", ItemType.Resource, 20),
            ("Stone", ItemType.Resource, 20),
            ("Leather", ItemType.Resource, 20),
            ("Iron", ItemType.Resource, 20),
            ("Stick", ItemType.Ingridient, 20),
            ("Carrot", ItemType.Consumable, 10),
            ("SeedCarrot", ItemType.Quest, 10),
            ("StoneAxe", ItemType.Weapon, 1),
            ("Spear", ItemType.Weapon, 1),
            ("HandStone", ItemType.Weapon, 10),
            ("Bow", ItemType.Weapon, 1),
            ("Arrow", ItemType.Arrow, 20),
            ("LeatherArmor", ItemType.Armor, 1),
            ("LeatherHelmet", ItemType.Helm, 1),
            ("LeatherBoots", ItemType.Boots, 1),
            ("Meat", ItemType.Consumable, 10),
            ("RoastedMeat", ItemType.Consumable, 10),
            ("Berries", ItemType.Consumable, 10),
            ("Salad", ItemType.Consumable, 10),
            ("EnergyBar", ItemType.Consumable, 10),
            ("HumanMeat", ItemType.Consumable, 10),
            ("Bandage", ItemType.Consumable, 10),
            ("SimpleTrap", ItemType.Buildable, 5),
            ("Crowbar", ItemType.Tool, 1),
            ("Bullet", ItemType.Throwing, 20),
            ("Generator", ItemType.Quest, 1),
            ("HUBKey1", ItemType.Quest, 1),
            // What the terminals, quests, crafts, turret and sleigh name.
            ("HUBKey2", ItemType.Quest, 1),
            ("HUBKey3", ItemType.Quest, 1),
            ("HUBKey4", ItemType.Quest, 1),
            ("HUBKey5", ItemType.Quest, 1),
            ("HUBKey6", ItemType.Quest, 1),
            ("KeyCardVapor3B", ItemType.Quest, 1),
            ("KeyCardVapor3C", ItemType.Quest, 1),
            ("WalkieTalkie", ItemType.Quest, 1),
            ("PhotoMemory", ItemType.Quest, 1),
            ("Floppydisk", ItemType.Quest, 1),
            ("LauraDiskIntellect", ItemType.Quest, 1),
            ("PortalCrystalSample", ItemType.Quest, 1),
            ("BandageAnna", ItemType.Consumable, 10),
            ("HealingSalveAnna", ItemType.Consumable, 10),
            ("MultiRevTeleporter", ItemType.Chargable, 1),
            ("RevolverAmmo", ItemType.Arrow, 20),
            ("TurretBullet", ItemType.Throwing, 20),
            ("SleighCreator", ItemType.AnimalTool, 1),
        };

        public static void Build()
        {
            // Every listed item gets a plain ItemModel and an ItemUsable. Items that need their
            // own model type are built separately below.
            foreach (var (id, type, max) in Items)
            {
                Item<ItemModel>(id, type, max);
            }
            // The turret's rocket: it bursts with a flash of its light.
            var missile = Item<SideQuest1.Missile>("Missile", ItemType.Throwing, 1);
            missile.m_Light = missile.gameObject.Child("Light", typeof(Light)).GetComponent<Light>();
            missile.m_Parts = missile.gameObject.Child("Burst", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            missile.m_Mesh = missile.gameObject.Child("Mesh", typeof(MeshRenderer)).GetComponent<MeshRenderer>();

            // What a dead player's shelter leaves (Player.ShelterResidues): a bag that its use opens once and that drops the stored items.
            Bag residues = Model<Bag>("ShelterResidues", ItemType.None, 1).Set("m_isShelterResidues", true);
            // Health 2 of 2 replaces the 100 of 100 that Model gives every other item.
            residues.stats = new List<Stat> { new Stat(StatType.Health) { value = 2 }, new Stat(StatType.HealthMax) { value = 2 } };
            residues.gameObject.AddComponent<Animator>();
            // The terminal starts in the Active state.
            residues.gameObject.AddComponent<BagTerminal>().Set("m_State", TerminalState.Active);
        }

        static T Item<T>(string id, ItemType type, int max) where T : ItemModel
        {
            T model = Model<T>(id, type, max);
            model.gameObject.AddComponent<ItemUsable>();
            return model;
        }

        /// <summary>
        /// The "Usable" tag and the Rigidbody are given to every item. The icon is looked up by the
        /// item's id, so the sprite must carry the same name.
        /// </summary>
        static T Model<T>(string id, ItemType type, int max) where T : ItemModel
        {
            GameObject root = EngineLoop.NewPrefab(id);
            root.tag = "Usable";
            root.AddComponent<Rigidbody>();
            var model = root.AddComponent<T>();
            model.id = id;
            model.type = type;
            model.max = max;
            model.icon = Wire.Art<Sprite>(id);
            // A new list is made per model, so changing one item's stats never touches another's.
            model.stats = new List<Stat> { new Stat(StatType.Health) { value = 100 }, new Stat(StatType.HealthMax) { value = 100 } };
            EngineLoop.RegisterResource("Prefabs/Items/" + id, model);
            return model;
        }
    }
}

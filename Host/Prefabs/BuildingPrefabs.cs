// The buildings whose windows show their contents: the chest (its storage) and the sign (its text), each with its window prefab.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class BuildingPrefabs
    {
        public const string Path = "Prefabs/Buildables/";

        public static Building Chest { get; private set; }
        public static Building Sign { get; private set; }

        public static void Build()
        {
            Chest = Building("Chest", 8, ChestWindow());
            Sign = Building("Sign", 0, SignWindow());
        }

        /// <summary>A building of one level: its model (Level1) under the root, the storage and the use that opens its window.</summary>
        static Building Building(string id, int slots, BuildingWindow window)
        {
            GameObject root = EngineLoop.NewPrefab(id);
            root.layer = LayerMask.NameToLayer("Building");
            root.Child("Level1", typeof(Animator), typeof(MeshRenderer));
            root.AddComponent<CapsuleCollider>();
            root.AddComponent<Inventory>();
            var building = root.AddComponent<global::Building>();
            building.id = id;
            building.slots = slots;
            building.costs = new Cost[0];
            building.windowPrefab = window;
            building.stats = new List<Stat> { new Stat(StatType.Health) { value = 100 }, new Stat(StatType.HealthMax) { value = 100 } };
            root.AddComponent<BuildingUsable>();
            EngineLoop.RegisterResource(Path + id, building);
            return building;
        }

        static GameObject Window(string name)
        {
            GameObject root = EngineLoop.NewPrefab(name);
            root.AddComponent<RectTransform>();
            return root;
        }

        /// <summary>The chest's slots (drag items between them and the quick bar).</summary>
        static BuildingWindow ChestWindow()
        {
            GameObject root = Window("ChestWindow");
            GameObject slots = root.UI("Slots");

            GameObject slot = Window("ChestSlot");
            Image icon = slot.UI<Image>("Icon");
            Text amount = slot.UI<Text>("Amount");
            GameObject selected = slot.UI("Selected").Inactive();
            var item = slot.AddComponent<InventoryItem>().Set("icon", icon).Set("amount", amount).Set("selectedFrame", selected);

            slots.AddComponent<BuildingInventoryUI>().Set("slotPrefab", item).Set("slotsParent", slots.GetComponent<RectTransform>());
            return root.AddComponent<global::ChestWindow>();
        }

        /// <summary>The sign's text field and SignOkButton, which writes the text on the sign.</summary>
        static BuildingWindow SignWindow()
        {
            GameObject root = Window("SignWindow");
            var field = root.UI<InputField>("SignInput");
            field.characterLimit = 120;
            var window = root.AddComponent<global::SignWindow>();
            window.characterCount = root.UI<Text>("CharacterCount");
            root.Button("SignOkButton", window.OnButton);
            return window;
        }
    }
}

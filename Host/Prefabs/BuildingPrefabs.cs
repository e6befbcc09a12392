// The buildings whose windows show their contents: the chest (its storage), the sign (its text) and the workshop (its recipes), each with its window prefab.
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
        public static Building Workshop { get; private set; }

        public static void Build()
        {
            Chest = Building("Chest", 8, ChestWindow());
            Sign = Building("Sign", 0, SignWindow());
            Workshop = Building("Workshop", 0, WorkshopWindow());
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
            building.images = new[] { Wire.Art<Sprite>(id) };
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

        /// <summary>The workshop's recipe tabs (ToolsTab, WeaponsTab, ...), the recipe list of the chosen tab, the chosen recipe's ingredients and CraftButton.</summary>
        static BuildingWindow WorkshopWindow()
        {
            GameObject root = Window("WorkshopWindow");
            var window = root.AddComponent<global::WorkshopWindow>();
            var tabs = new List<CraftListType>();
            foreach (Craft.CraftType type in System.Enum.GetValues(typeof(Craft.CraftType)))
            {
                GameObject tab = root.UI(type + "Tab", typeof(Image));
                tab.UI<Image>("Selected");
                var listType = tab.AddComponent<CraftListType>();
                listType.typeID = type;
                tab.AddComponent<Button>().onClick.AddListener(listType.Select);
                tabs.Add(listType);
            }
            window.receiptTypes = tabs.ToArray();

            GameObject mask = root.UI("ListMask");
            window.slideMaskRect = mask.GetComponent<RectTransform>();
            window.craftListRect = mask.UI("List").GetComponent<RectTransform>();
            window.listScrollbar = mask.UI<Scrollbar>("Scrollbar");
            window.listScrollbar.gameObject.AddComponent<CanvasGroup>();

            GameObject line = Window("CraftListLine");
            line.AddComponent<Image>();
            var listLine = line.AddComponent<CraftListLine>();
            listLine.receiptIcon = line.UI<Image>("Icon");
            listLine.nameText = line.UI<Text>("Name");
            window.listLineObject = line;
            window.listLineLevel = Window("LevelLine").AddComponent<Text>();

            GameObject ingredients = root.UI("Ingredients");
            for (int i = 0; i < window.recipeIcons.Length; i++)
            {
                var item = ingredients.UI<ReceiptItem>("Ingredient" + i);
                item.icon = item.gameObject.UI<Image>("Icon");
                item.count = item.gameObject.UI<Text>("Count");
                window.recipeIcons[i] = item;
            }
            window.plusPrefabs = new[] { ingredients.UI("Plus0"), ingredients.UI("Plus1") };

            GameObject craft = root.UI("CraftButton", typeof(Image));
            RectTransform cooldown = craft.UI("Cooldown").GetComponent<RectTransform>();
            cooldown.sizeDelta = Vector2.zero;
            window.myCraftButton = craft.AddComponent<CraftButton>()
                .Set("craftButtonOutline", craft.GetComponent<Image>())
                .Set("craftButtonText", craft.UI<Text>("Text"))
                .Set("bgRect", craft.GetComponent<RectTransform>())
                .Set("cooldownRect", cooldown);

            window.basicDescription = root.UI<Text>("Description");
            window.levelText = root.UI<Text>("Level");
            window.buildingPicture = root.UI<Image>("Picture");
            window.upgradeButton = root.Button("UpgradeButton", window.Upgrade);
            window.upgradeProgress = window.upgradeButton.gameObject.UI<Image>("Progress");
            window.packupButton = root.Button("PackupButton", window.Packup);
            return window;
        }
    }
}

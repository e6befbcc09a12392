// The buildings whose windows show their contents: the chest (its storage), the sign (its text), the workshop (its recipes),
// the shelter (its storage, skill rows and sleep) and the sleigh (a chest a tamed deer pulls), each with its window prefab;
// the turret's target; the campfire and the trap.
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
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
        public static Building Shelter { get; private set; }

        public static void Build()
        {
            Chest = Building("Chest", 8, ChestWindow(), Cost(8, 0));
            Sign = Building("Sign", 0, SignWindow(), Cost(2, 0));
            Workshop = Building("Workshop", 0, WorkshopWindow(), Cost(10, 5), Cost(10, 5));
            Shelter = Building("Shelter", 2, ShelterWindow(), Cost(15, 5), Cost(20, 10));
            Sleigh();
            Trap();
            Campfire();
            // What the turret side quest's conveyor (SideQuest1.TargetConveyor) puts out for the turret to shoot.
            Buildable<SideQuest1.Target>("Target", Cost(0, 0));
        }

        static Cost Cost(int wood, int stone) => new Cost().Set("wood", (ObscuredInt)wood).Set("stone", (ObscuredInt)stone);

        /// <summary>A building of one level per cost: its models (Level1, Level2...) under the root, the storage and the use that opens its window.</summary>
        static T Building<T>(string id, int slots, BuildingWindow window, params Cost[] costs) where T : global::Building
        {
            var building = Buildable<T>(id, costs);
            building.gameObject.AddComponent<Inventory>();
            building.slots = slots;
            building.images = System.Array.ConvertAll(costs, c => Wire.Art<Sprite>(id));
            building.windowPrefab = window;
            building.gameObject.AddComponent<BuildingUsable>();
            return building;
        }

        static Building Building(string id, int slots, BuildingWindow window, params Cost[] costs) => Building<global::Building>(id, slots, window, costs);

        /// <summary>A buildable of one level per cost: its models (Level1, Level2...) under the root and its area.</summary>
        static T Buildable<T>(string id, params Cost[] costs) where T : Buildable
        {
            GameObject root = EngineLoop.NewPrefab(id);
            root.layer = LayerMask.NameToLayer("Building");
            for (int i = 0; i < costs.Length; i++)
            {
                root.Child("Level" + (i + 1), typeof(Animator), typeof(MeshRenderer));
            }
            root.AddComponent<CapsuleCollider>();
            var buildable = root.AddComponent<T>();
            buildable.id = id;
            buildable.costs = costs;
            buildable.prepareMaterial = Wire.Art<Material>("BuildPreview");
            buildable.stats = new List<Stat> { new Stat(StatType.Health) { value = 100 }, new Stat(StatType.HealthMax) { value = 100 } };
            EngineLoop.RegisterResource(Path + id, buildable);
            return buildable;
        }

        /// <summary>The sleigh (Player's use of "SleighCreator" on a tamed deer): a chest on runners, level 1 hitched, level 2 free,
        /// its two ropes to the deer and the control that pulls it after the deer.</summary>
        static void Sleigh()
        {
            var sleigh = Building<CreatureDirectFollower>("Sleigh", 8, Chest.windowPrefab, Cost(0, 0), Cost(0, 0));
            sleigh.stats.Add(new Stat(StatType.Speed) { value = 100 });
            foreach (string side in new[] { "Right", "Left" })
            {
                GameObject rope = sleigh.gameObject.Child(side + "Rope", typeof(LineRenderer));
                sleigh.Set("m_" + side + "Rope", rope.AddComponent<FollowerRope>().Set("m_StartPosition", rope.transform));
            }
            sleigh.gameObject.AddComponent<CreatureDirectFollowerControl>().Set("m_CheckLayers", (LayerMask)LayerMask.GetMask("Ground", "Terrain"));
        }

        /// <summary>The trap the "SimpleTrap" item places (Builder.Build(Item) builds the item's id and "Active"): armed a while after it is built,
        /// it strikes the first creature that walks into it with its own effect.</summary>
        static void Trap()
        {
            Buildable<global::Trap>("SimpleTrapActive", Cost(0, 0)).GetComponent<CapsuleCollider>().isTrigger = true;
        }

        /// <summary>The campfire: a fire (tagged Bonfire, what the player puts an item on) that roasts and is relit with wood,
        /// and a frostguy's easy enemy while it burns.</summary>
        static void Campfire()
        {
            var campfire = Buildable<Burner>("Campfire", Cost(5, 0));
            campfire.gameObject.Child("Fire", typeof(ParticleSystem), typeof(Light)).tag = "Bonfire";
            campfire.gameObject.AddComponent<Attractor>().Set("Enemies", new List<AttractorEnemy>
            {
                new AttractorEnemy { ID = "Frostguy", Type = TargetType.EasyEnemy, VisionRadius = 20, SmellRadius = 20 },
            });
        }

        /// <summary>The chest's slots (drag items between them and the quick bar).</summary>
        static BuildingWindow ChestWindow()
        {
            GameObject root = Wire.UIPrefab("ChestWindow");
            GameObject slots = root.UI("Slots");

            Storage(slots);
            return root.AddComponent<global::ChestWindow>();
        }

        static BuildingInventoryUI Storage(GameObject slots)
        {
            GameObject slot = Wire.UIPrefab("StorageSlot");
            slot.tag = "UI_Slot";
            Image icon = slot.UI<Image>("Icon");
            Text amount = slot.UI<Text>("Amount");
            GameObject selected = slot.UI("Selected").Inactive();
            var item = slot.AddComponent<InventoryItem>().Set("icon", icon).Set("amount", amount).Set("selectedFrame", selected);
            return slots.AddComponent<BuildingInventoryUI>().Set("slotPrefab", item).Set("slotsParent", slots.GetComponent<RectTransform>());
        }

        /// <summary>The sign's text field and SignOkButton, which writes the text on the sign.</summary>
        static BuildingWindow SignWindow()
        {
            GameObject root = Wire.UIPrefab("SignWindow");
            var field = root.UI<InputField>("SignInput");
            field.characterLimit = 120;
            var window = root.AddComponent<global::SignWindow>();
            window.characterCount = root.UI<Text>("CharacterCount");
            EditCall.OnValueChanged(field, window, "OnEdit");
            root.Button("SignOkButton", window.OnButton);
            return window;
        }

        /// <summary>The workshop's recipe tabs (ToolsTab, WeaponsTab, ...), the recipe list of the chosen tab, the chosen recipe's ingredients and CraftButton.</summary>
        static BuildingWindow WorkshopWindow()
        {
            GameObject root = Wire.UIPrefab("WorkshopWindow");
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

            GameObject line = Wire.UIPrefab("CraftListLine");
            line.AddComponent<Image>();
            var listLine = line.AddComponent<CraftListLine>();
            listLine.receiptIcon = line.UI<Image>("Icon");
            listLine.nameText = line.UI<Text>("Name");
            window.listLineObject = line;
            window.listLineLevel = Wire.UIPrefab("LevelLine").AddComponent<Text>();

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

        /// <summary>The shelter: its storage, one row per skill branch, SleepButton (WakeButton on the HUD ends the sleep), UpgradeButton, PackupButton.</summary>
        static BuildingWindow ShelterWindow()
        {
            GameObject root = Wire.UIPrefab("ShelterWindow");
            var window = root.AddComponent<global::ShelterWindow>();
            window.myCanvasGroup = root.AddComponent<CanvasGroup>();
            window.buildingPicture = root.UI<Image>("Picture");
            window.levelText = root.UI<Text>("Level");
            window.upgradeButton = root.Button("UpgradeButton", window.Upgrade);
            window.upgradeButton.gameObject.UI<Image>("Progress");
            root.Button("PackupButton", window.Packup);
            window.sleepButton = PersistentCall.Button(root, "SleepButton", window, "SetSleeping", 1);
            window.inventoryUI = Storage(root.UI("Storage"));
            window.categoriesRect = root.UI("Categories").GetComponent<RectTransform>();
            GameObject rows = root.UI("SkillRows");
            for (int i = 0; i < window.skillRows.Length; i++)
            {
                window.skillRows[i] = rows.UI("Row" + i).GetComponent<RectTransform>();
            }

            // A skill the row has points for: click its Unlearned (or, for the next level, Learned) button.
            GameObject skill = Wire.UIPrefab("SkillIcon");
            Button unlearned = skill.UI("Unlearned", typeof(Image), typeof(Button)).GetComponent<Button>();
            Button learned = skill.UI("Learned", typeof(Image), typeof(Button)).GetComponent<Button>();
            skill.UI<Image>("Icon");
            skill.UI<Image>("Learning");
            skill.UI<Image>("Line");
            skill.UI("Progress").UI<Image>("State");
            skill.UI<Text>("Level");
            skill.AddComponent<PopUpController>();
            var skillIcon = skill.AddComponent<SkillIcon>();
            unlearned.onClick.AddListener(skillIcon.Learn);
            learned.onClick.AddListener(skillIcon.Learn);

            GameObject branch = Wire.UIPrefab("BranchRow");
            var row = branch.AddComponent<BranchRow>();
            row.iconPrefab = skillIcon;
            row.icon = branch.UI<Image>("Icon");
            row.progress = branch.UI<Image>("Progress");
            row.points = branch.UI<Text>("Points");
            window.branchPrefab = row;
            return window;
        }
    }
}

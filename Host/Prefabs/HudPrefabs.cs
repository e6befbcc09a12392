// The in-game screens GUICanvasSoul holds: the HUD (GameInterface) and the pause menu (PauseUI).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the two in-game screen prefabs. Both properties stay null until Build has run.
    /// </summary>
    public static class HudPrefabs
    {
        public static GameInterface GameInterface { get; private set; }
        public static PauseUI PauseUI { get; private set; }

        /// <summary>
        /// MenuWindows.Build must run first. BuildPauseUI reads MenuWindows.Options, which is null
        /// before then and would be stored in the pause menu's holder as null.
        /// </summary>
        public static void Build()
        {
            GameInterface = BuildGameInterface();
            PauseUI = BuildPauseUI();
        }

        static GameInterface BuildGameInterface()
        {
            GameObject root = Wire.UIPrefab("GameInterface");
            // A CanvasGroup on the root lets the whole HUD be faded or blocked as one, on top of
            // the per-region groups below.
            root.AddComponent<CanvasGroup>();

            // Screen regions, each shown and hidden as a whole.
            CanvasGroup topLeft = Region(root, "TopLeft");
            CanvasGroup topMid = Region(root, "TopMid");
            CanvasGroup topRight = Region(root, "TopRight");
            CanvasGroup centerRight = Region(root, "CenterRight");
            CanvasGroup botLeft = Region(root, "BottomLeft");
            CanvasGroup botMid = Region(root, "BottomMid");
            CanvasGroup botRight = Region(root, "BottomRight");

            // The local player's bars.
            Bar(topLeft.gameObject, "HealthBar", StatType.Health);
            Bar(topLeft.gameObject, "SatietyBar", StatType.Satiety);
            Bar(topLeft.gameObject, "WarmBar", StatType.Warm);
            Bar(topLeft.gameObject, "StaminaBar", StatType.Stamina);

            // The player's effects, one icon each (with its duration fill).
            GameObject icon = Wire.UIPrefab("EffectIcon");
            // The icon is a separate prefab with its own Duration child and Image, not part of the
            // HUD. EffectsPanel gets it as iconPrefab and places copies of it, one per effect.
            icon.UI<Image>("Duration");
            icon.AddComponent<Image>();
            // The panel sits under TopLeft, so it hides along with that region.
            topLeft.gameObject.UI<EffectsPanel>("EffectsPanel").iconPrefab = icon.AddComponent<EffectIcon>();

            var compas = topRight.gameObject.UI<Compas>("Compas");
            // The compass gets a CanvasGroup of its own, so it can fade apart from the TopRight
            // region that holds it.
            compas.myCanvasGroup = compas.gameObject.AddComponent<CanvasGroup>();
            // Fields wired by name take a string that must match the field name in the component.
            // Renaming the field breaks this wiring without a compile error.
            compas.Set("m_ArrowImg", compas.gameObject.UI<Image>("Arrow"));

            var teleport = topMid.gameObject.UI<TeleportState>("TeleportState");
            teleport.myCanvasGroup = teleport.gameObject.AddComponent<CanvasGroup>();
            teleport.crystalQualityImage = teleport.gameObject.UI<Image>("CrystalQuality");
            teleport.electronicsImage = teleport.gameObject.UI<Image>("Electronics");
            teleport.generatorsImage = teleport.gameObject.UI<Image>("Generators");
            teleport.crystalQualityText = teleport.gameObject.UI<Text>("CrystalQualityText");
            teleport.crystalQualityStateText = teleport.gameObject.UI<Text>("CrystalQualityStateText");
            teleport.electronicsText = teleport.gameObject.UI<Text>("ElectronicsText");
            teleport.generatorsText = teleport.gameObject.UI<Text>("GeneratorsText");
            teleport.generatorsStateText = teleport.gameObject.UI<Text>("GeneratorsStateText");

            var timer = topMid.gameObject.UI<UITimer>("Timer");
            // Set returns the component it was called on, so calls can be chained here and below.
            timer.Set("myCanvasGroup", timer.gameObject.AddComponent<CanvasGroup>()).Set("timeText", timer.gameObject.UI<Text>("Time"));

            // Icons must run before HudPanels.AddTo, because AddTo is handed the JournalIcon that
            // Icons returns.
            var gameInterface = root.AddComponent<GameInterface>();
            JournalIcon journal = Icons(root, botRight.gameObject);
            HudPanels.AddTo(root, journal);
            // The tutorial's key watchers (move, rotate the camera, sprint) sit by its hints.
            GameObject hints = root.UI("TutorialHints", typeof(HowToMoveTutorial), typeof(RotationTutorial), typeof(SprintTutorial));
            // The bays are plain children of the root. GameInterface only gets their
            // RectTransforms.
            gameInterface.Set("_messageBubbleBay", root.UI("MessageBubbleBay").GetComponent<RectTransform>())
                .Set("_popUpItemBay", root.UI("PopUpItemBay").GetComponent<RectTransform>())
                .Set("_tutorialHintsHolder", hints.GetComponent<RectTransform>())
                .Set("_compas", compas)
                .Set("_teleportState", teleport)
                .Set("_timerUI", timer)
                .Set("_topLeftUI", topLeft)
                .Set("_topMidUI", topMid)
                .Set("_topRightUI", topRight)
                .Set("_centerRightUI", centerRight)
                .Set("_botLeftUI", botLeft)
                .Set("_botMidUI", botMid)
                .Set("_botRightUI", botRight);
            return gameInterface;
        }

        /// <summary>The window icons (click JournalButton, MapButton, EquipmentButton, BuildButton, BackpackButton) and their key hints.</summary>
        static JournalIcon Icons(GameObject root, GameObject region)
        {
            // The journal and backpack buttons get no CanvasGroup. The map, equipment and build
            // buttons do, and hand it to myCanvasGroup.
            GameObject journalGo = region.UI("JournalButton", typeof(Image));
            var journal = journalGo.AddComponent<JournalIcon>();
            journal.myWindowID = "journal";
            journal.myIcon = journalGo.GetComponent<Image>();
            journal.myKey = journalGo.UI<Text>("Key");
            journal.myButton = journalGo.AddComponent<Button>();
            // Each click handler is a method of the icon component on the same object, so the
            // component has to be added before its Button listener.
            journal.myButton.onClick.AddListener(journal.InstantiateJournal);
            journal.journalWindow = HudPanels.Journal();
            journal.notifIcon = journalGo.UI("Notification");
            journal.letterObject = journalGo.UI("Letter");
            journal.notifText = journal.notifIcon.UI<Text>("Text");

            GameObject mapGo = region.UI("MapButton", typeof(Image), typeof(CanvasGroup));
            var map = mapGo.AddComponent<MapIcon>();
            map.myWindowID = "map";
            map.myCanvasGroup = mapGo.GetComponent<CanvasGroup>();
            map.myIcon = mapGo.GetComponent<Image>();
            map.myKey = mapGo.UI<Text>("Key");
            map.myButton = mapGo.AddComponent<Button>();
            map.myButton.onClick.AddListener(map.OpenMap);

            GameObject equipmentGo = region.UI("EquipmentButton", typeof(Image), typeof(CanvasGroup));
            var equipment = equipmentGo.AddComponent<EquipmentIcon>();
            equipment.myWindowID = "equipment";
            equipment.myCanvasGroup = equipmentGo.GetComponent<CanvasGroup>();
            equipment.myIcon = equipmentGo.GetComponent<Image>();
            equipment.myKey = equipmentGo.UI<Text>("Key");
            equipment.myButton = equipmentGo.AddComponent<Button>();
            equipment.myButton.onClick.AddListener(equipment.InstantiateEquipment);
            equipment.equipmentWindow = HudPanels.EquipmentWindow();
            equipment.rotateSpeed = 1f;

            // Here the Button comes with the UI types and is fetched again at the end. The other
            // buttons add it with AddComponent.
            GameObject buildGo = region.UI("BuildButton", typeof(Image), typeof(CanvasGroup), typeof(Button));
            var build = buildGo.AddComponent<BuildMenuButton>();
            build.myCanvasGroup = buildGo.GetComponent<CanvasGroup>();
            build.myIcon = buildGo.GetComponent<Image>();
            build.myKey = buildGo.UI<Text>("Key");
            build.buildWindow = BuildMenu();
            buildGo.GetComponent<Button>().onClick.AddListener(build.InstantiateBuild);

            GameObject backpackGo = region.UI("BackpackButton", typeof(Image));
            var backpack = backpackGo.AddComponent<BackpackIcon>();
            backpack.myKey = backpackGo.UI<Text>("Key");
            backpack.backpackZoneRect = backpackGo.UI("BackpackZone").GetComponent<RectTransform>();
            // The inventory starts inactive. The backpack icon holds a fixed 4 slots.
            backpack.backpackInventory = backpackGo.UI("BackpackInventory", typeof(GridLayoutGroup)).Inactive().GetComponent<RectTransform>();
            backpack.backpackSlotsCount = 4;
            backpackGo.AddComponent<Button>().onClick.AddListener(backpack.ClickBackpack);

            // WindowController sits on the HUD root, not a region. It reaches the five icons
            // through these named fields.
            root.AddComponent<WindowController>()
                .Set("journalIcon", journal)
                .Set("mapIcon", map)
                .Set("equipmentIcon", equipment)
                .Set("buildIcon", build)
                .Set("backpackIcon", backpack);
            // The journal is returned so BuildGameInterface can pass it on to HudPanels.AddTo.
            return journal;
        }

        /// <summary>The build menu (B): one place per buildable, named by its id, where the menu puts a button (click "Shelter/BuildingButton(Clone)").</summary>
        static GameObject BuildMenu()
        {
            GameObject root = Wire.UIPrefab("BuildMenu");
            // Each child is named by a buildable's id, and the menu finds it by that name to place
            // its button. A new buildable needs its id added here.
            foreach (string id in new[] { "Shelter", "Workshop", "Chest", "Sign", "Campfire" })
            {
                root.UI(id);
            }
            // The button is a separate prefab that the menu copies into each place. Its root Image
            // and its Icon child are both expected by BuildButton.
            GameObject button = Wire.UIPrefab("BuildingButton");
            button.AddComponent<Image>();
            button.UI<Image>("Icon");
            var buildButton = button.AddComponent<BuildButton>();
            button.AddComponent<Button>().onClick.AddListener(buildButton.Build);
            // The global:: prefix is needed because, inside this class, BuildMenu names this
            // method, not the BuildMenu component type.
            root.AddComponent<global::BuildMenu>().buttonPrefab = buildButton;
            return root;
        }

        /// <summary>
        /// Each region is a child with a CanvasGroup, so everything under it shows or hides
        /// together.
        /// </summary>
        static CanvasGroup Region(GameObject root, string name) => root.UI<CanvasGroup>(name);

        static void Bar(GameObject parent, string name, StatType type)
        {
            // isPlayer marks these as the local player's bars. The type picks which stat the bar
            // follows.
            var bar = parent.UI<ProgressBarChanger>(name);
            bar.type = type;
            bar.isPlayer = true;
            bar.gameObject.AddComponent<Image>();
        }

        /// <summary>The pause menu: its lines are buttons named for `click` (QuitButton, then QuitYesButton saves and quits).</summary>
        static PauseUI BuildPauseUI()
        {
            GameObject root = Wire.UIPrefab("PauseUI");
            // The holder is given the options window prefab that the main menu also uses. Both
            // menus share one OptionsWindow prefab.
            var holder = root.UI<OptionsWindowHolder>("OptionsWindowHolder");
            holder.Set("prefab", MenuWindows.Options);
            var pause = root.AddComponent<PauseUI>();
            // Each line is its own child with a MenuLine component. QuitYes and QuitNo are wired
            // alongside the others, and SavingMessage is a plain child.
            pause.Set("m_ContinueButton", Line(root, "ContinueButton"))
                .Set("m_OptionsButton", Line(root, "OptionsButton"))
                .Set("m_QuitButton", Line(root, "QuitButton"))
                .Set("m_QuitYesButton", Line(root, "QuitYesButton"))
                .Set("m_QuitNoButton", Line(root, "QuitNoButton"))
                .Set("m_SavingMessage", root.UI("SavingMessage"))
                .Set("optionsWindowHolder", holder);
            return pause;
        }

        /// <summary>A menu line with its label (the quit line's label is set by localisation id).</summary>
        static MenuLine Line(GameObject parent, string name)
        {
            // Text and SimpleLocalization sit on the same object, so the localisation can set the
            // label of the line's own Text.
            GameObject go = parent.UI(name, typeof(Text), typeof(SimpleLocalization));
            var line = go.AddComponent<MenuLine>();
            // The Button is added after the MenuLine, because its click is routed to
            // MenuLine.Click.
            go.AddComponent<Button>().onClick.AddListener(line.Click);
            return line;
        }
    }
}

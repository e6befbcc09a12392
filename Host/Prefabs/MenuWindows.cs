// The main menu's window prefabs (held by the menu's PrefabHolders), the options window (menu and pause), and the load-game list's line and delete dialog.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// StartGame wires in PlayerPrefab.MultiplayerManager, so that prefab must exist before Build
    /// runs. Options is read later by HudPrefabs for the pause menu.
    /// </summary>
    public static class MenuWindows
    {
        public static StartGameWindow StartGame { get; private set; }
        public static ModeSelectWindow ModeSelect { get; private set; }
        public static HowToPlay HowToPlay { get; private set; }
        public static OptionsWindow Options { get; private set; }

        public static void Build()
        {
            StartGame = BuildStartGame();
            ModeSelect = BuildModeSelect();
            HowToPlay = BuildHowToPlay();
            Options = BuildOptions();
        }

        /// <summary>A window prefab saved inactive: it sets itself up on its first Open.</summary>
        static GameObject Window(string name)
        {
            return Wire.UIPrefab(name).Inactive();
        }

        static StartGameWindow BuildStartGame()
        {
            GameObject root = Window("StartGameWindow");
            var window = root.AddComponent<StartGameWindow>();
            GameObject label = root.UI("Label", typeof(Text), typeof(SimpleLocalization));
            GameObject back = root.Button("BackButton", window.PressEscape).gameObject;

            // The three screens below start inactive too. The window turns on the one it needs.
            GameObject start = root.UI("StartScreen").Inactive();
            Field(start, "NewGameButton", StartGameField.StartGameOption.SingleGame);
            Field(start, "MultiplayerButton", StartGameField.StartGameOption.Multiplayer);
            Field(start, "LoadGameButton", StartGameField.StartGameOption.LoadGame);

            GameObject multiplayer = MultiplayerWindows.BuildScreen(root);

            window.Set("labelText", label.GetComponent<Text>())
                .Set("escBackObject", back)
                .Set("startScreenObject", start)
                .Set("multiplayerScreenObject", multiplayer)
                .Set("multiplayerManagerPrefab", PlayerPrefab.MultiplayerManager)
                .Set("loadGameScreenObject", BuildLoadGameScreen(root));
            return window;
        }

        static void Field(GameObject parent, string name, StartGameField.StartGameOption option)
        {
            GameObject go = parent.UI(name);
            GameObject selected = go.UI("Selected", typeof(Image));
            // The label shows the object's name, for example "LoadGameButton".
            go.UI("Text", typeof(Text)).GetComponent<Text>().text = name;
            go.AddComponent<Image>();
            var field = go.AddComponent<StartGameField>();
            field.currentStartGameOption = option;
            // Selected is the highlight child that the field turns on and off.
            field.Set("selectedObject", selected);
        }

        static GameObject BuildLoadGameScreen(GameObject parent)
        {
            GameObject go = parent.UI("LoadGameScreen").Inactive();
            var screen = go.AddComponent<LoadGameScreen>();
            GameObject mask = go.UI("SaveListMask");
            GameObject list = mask.UI("SaveList");
            // The tab handler is named by the string "OpenTabClick", so renaming that method
            // breaks these buttons. The int argument is passed to it as given.
            Button spTab = PersistentCall.Button(go, "SinglePlayerTab", screen, "OpenTabClick", 0);
            Button mpTab = PersistentCall.Button(go, "MultiplayerTab", screen, "OpenTabClick", 2);
            screen.deleteButton = go.Button("DeleteButton", screen.DeleteButton);
            screen.loadButton = go.Button("LoadButton", screen.LoadButton);
            screen.myScrollbar = go.UI<Scrollbar>("Scrollbar");
            // The delete dialog is a separate prefab, kept by the screen and not placed under it.
            screen.deleteWindowObject = BuildSaveDeleteWindow();
            screen.Set("saveListMask", mask.GetComponent<RectTransform>())
                .Set("saveListRect", list.GetComponent<RectTransform>())
                .Set("loadSPText", spTab.gameObject.UI<Text>("Text"))
                .Set("loadMPText", mpTab.gameObject.UI<Text>("Text"))
                .Set("loadSPSelection", spTab.gameObject.UI("Selection"))
                .Set("loadMPSelection", mpTab.gameObject.UI("Selection"))
                .Set("saveListLine", BuildSaveLine());
            return go;
        }

        /// <summary>One save of the list: selected by the screen, loaded with LoadButton (or a double click).</summary>
        static GameObject BuildSaveLine()
        {
            GameObject root = Wire.UIPrefab("SaveLine");
            var line = root.AddComponent<LoadGameSave>();
            root.AddComponent<Image>();
            root.AddComponent<Button>();
            line.Set("saveText", root.UI<Text>("Date"))
                .Set("versionText", root.UI<Text>("Version"))
                .Set("daysText", root.UI<Text>("Days"))
                .Set("characterText", root.UI<Text>("Character"))
                .Set("selectionBG", root.UI<Image>("Selection"))
                .Set("clearedIcon", root.UI<Image>("Cleared"));
            return root;
        }

        static GameObject BuildSaveDeleteWindow()
        {
            GameObject root = Wire.UIPrefab("SaveDeleteWindow");
            var window = root.AddComponent<SaveDeleteWindow>();
            root.Button("YesButton", window.ButtonYes);
            root.Button("NoButton", window.ButtonNo);
            return root;
        }

        static ModeSelectWindow BuildModeSelect()
        {
            GameObject root = Window("ModeSelectWindow");
            var window = root.AddComponent<ModeSelectWindow>();
            // SelectMode takes an int, so the GameMode values are cast here.
            PersistentCall.Button(root, "ClassicModeButton", window, "SelectMode", (int)GameMode.Norm);
            PersistentCall.Button(root, "EasyModeButton", window, "SelectMode", (int)GameMode.EZ);
            root.Button("CloseButton", window.Close);
            return window;
        }

        static HowToPlay BuildHowToPlay()
        {
            GameObject root = Window("HowToPlayWindow");
            var window = root.AddComponent<HowToPlay>();
            root.Button("CloseButton", window.Close);
            return window;
        }

        static OptionsWindow BuildOptions()
        {
            GameObject root = Window("OptionsWindow");
            var window = root.AddComponent<OptionsWindow>();

            GameObject controls = root.UI("ControlButtons");
            // Only the apply button is kept, because the window is wired to it by reference. Reset
            // and Close are only wired to their handlers.
            Button apply = controls.Button("ApplyButton", window.ApplyAllOptions);
            controls.Button("ResetButton", window.ResetAllOptions);
            root.Button("CloseButton", window.PressEscape);

            var switcher = root.UI<TabSwitcher>("TabSwitcher");
            switcher.gameObject.Button("PreviousTabButton", switcher.SelectPreviousTab);
            switcher.gameObject.Button("NextTabButton", switcher.SelectNextTab);
            var header = root.UI<TabHeader>("TabHeader");
            // The header is its own container, so the tab items are placed under the header
            // itself.
            header.Set("itemPrefab", TabHeaderItem()).Set("itemsContainer", header.transform);

            var video = root.UI<OptionsVideoTab>("VideoTab");
            // The video tab gets a line prefab that it copies per option. The game tab's lines are
            // fixed children instead.
            GameObject videoLine = EngineLoop.NewPrefab("OptionLine");
            videoLine.AddComponent<OptionLineName>();
            video.Set("linePrefab", MultichoiceLine(videoLine));

            var game = root.UI<OptionsGameTab>("GameTab");
            game.Set("soundVolumeLine", PercentLine(game.gameObject.UI("SoundVolume")))
                .Set("musicVolumeLine", PercentLine(game.gameObject.UI("MusicVolume")))
                .Set("languageLine", MultichoiceLine(game.gameObject.UI("Language")));

            var control = root.UI<OptionsControlTab>("ControlTab");
            GameObject key = Wire.UIPrefab("KeyOptionLine");
            Text keyName = key.UI<Text>("Name");
            Text keyCode = key.UI<Text>("KeyCode");
            key.AddComponent<OptionLineName>();
            // OptionLineName is added before KeyOptionLine, and the name and key texts are wired
            // by field name.
            control.Set("keyOptionLinePrefab", key.AddComponent<KeyOptionLine>().Set("nameText", keyName).Set("keyCodeText", keyCode))
                .Set("list", control.gameObject.UI("List").transform);

            window.Set("applyButton", apply)
                .Set("tabSwitcher", switcher)
                .Set("tabHeader", header)
                .Set("videoTab", video)
                .Set("gameTab", game)
                .Set("controlTab", control)
                .Set("controlButtons", controls);
            return window;
        }

        static TabHeaderItem TabHeaderItem()
        {
            GameObject root = Wire.UIPrefab("TabHeaderItem");
            GameObject indicator = root.UI("Active");
            Text label = root.UI<Text>("Label");
            var item = root.AddComponent<TabHeaderItem>();
            root.AddComponent<Image>();
            root.AddComponent<Button>().onClick.AddListener(item.Select);
            return item.Set("activeIndicator", indicator).Set("labelText", label);
        }

        /// <summary>A choice line: its name, the chosen value, and buttons to step through the values.</summary>
        static MultichoiceOptionLine MultichoiceLine(GameObject go)
        {
            go.AddComponent<RectTransform>();
            Text name = go.UI<Text>("Name");
            Text value = go.UI<Text>("Value");
            GameObject previous = go.UI("Previous", typeof(Image), typeof(Button));
            GameObject next = go.UI("Next", typeof(Image), typeof(Button));
            var line = go.AddComponent<MultichoiceOptionLine>();
            previous.GetComponent<Button>().onClick.AddListener(line.PreviousOption);
            next.GetComponent<Button>().onClick.AddListener(line.NextOption);
            // Set returns the line, so the wired line is what the caller stores.
            return line.Set("nameText", name).Set("optionText", value);
        }

        static PercentOptionLine PercentLine(GameObject go)
        {
            Text name = go.UI<Text>("Name");
            Text value = go.UI<Text>("Value");
            var slider = go.UI<Slider>("Slider");
            // With the slider's default minimum of 0, the slider spans 0 to 100, so a value of 50
            // reads as 50 percent.
            slider.maxValue = 100f;
            var line = go.AddComponent<PercentOptionLine>();
            return line.Set("nameText", name).Set("optionSlider", slider).Set("text", value);
        }
    }
}

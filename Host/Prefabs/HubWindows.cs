// The windows of the hub's and the last quests' terminals (GUICanvasSoul's fields): the reactor, the navigation map, the
// training progress, the assemble window (the car, the teleport chamber), the complex entrance and Laura's chat.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class HubWindows
    {
        static HUBReactorWindow s_Reactor;
        static NavigationTerminal s_Navigation;
        static TrainingProgressWindow s_Training;
        static AssembleWindow s_Assemble;
        static ComplexEntranceWindow s_ComplexEntrance;
        static LauraChatWindow s_LauraChat;

        /// <summary>After BuildingPrefabs: the training window shows the shelter's skill rows.</summary>
        public static void Build()
        {
            s_Reactor = Reactor();
            s_Navigation = Navigation();
            s_Training = Training();
            s_Assemble = Assemble();
            s_ComplexEntrance = ComplexEntrance();
            s_LauraChat = LauraChat();
        }

        public static void SetInto(GUICanvasSoul soul)
        {
            soul.reactorWindow = s_Reactor;
            soul.navigationTerminalWindow = s_Navigation;
            soul.trainingProgressWindow = s_Training;
            soul.assembleWindow = s_Assemble;
            soul.complexEntranceWindow = s_ComplexEntrance;
            soul.lauraChatWindow = s_LauraChat;
        }

        /// <summary>StartReactorButton (while the reactor waits) and CloseButton.</summary>
        static HUBReactorWindow Reactor()
        {
            GameObject root = Wire.UIPrefab("ReactorWindow");
            var window = root.AddComponent<HUBReactorWindow>();
            window.Set("startButton", root.Button("StartReactorButton", window.StartReactor));
            root.Button("CloseButton", window.CloseButton);
            return window;
        }

        /// <summary>The hub's map: per room its tint, its status icon and a door (Storage follows Cafeteria), and the reactor's days bar.</summary>
        static NavigationTerminal Navigation()
        {
            GameObject root = Wire.UIPrefab("NavigationWindow");
            var window = root.AddComponent<NavigationTerminal>();
            GameObject map = root.UI("Map", typeof(CanvasGroup));
            window.mapCanvasGroup = map.GetComponent<CanvasGroup>();
            // The map starts fully transparent.
            window.mapCanvasGroup.alpha = 0f;
            (window.openColor, window.closedColor) = (Color.white, Color.grey);
            (window.openIcon, window.lockedIcon, window.waitIcon) = (Wire.Art<Sprite>("nav_open"), Wire.Art<Sprite>("nav_locked"), Wire.Art<Sprite>("nav_wait"));
            (window.openDoor, window.closedDoor) = (Wire.Art<Sprite>("nav_door_open"), Wire.Art<Sprite>("nav_door_closed"));
            // Each room is an array of tint, status icon and door, in that order.
            Image[] Room(string name) => new[] { map.UI<Image>(name), map.UI<Image>(name + "Status"), map.UI<Image>(name + "Door") };
            (window.Greenhouse, window.Transit, window.Fitness) = (Room("Greenhouse"), Room("Transit"), Room("Fitness"));
            (window.Recreation, window.Cafeteria, window.Administration) = (Room("Recreation"), Room("Cafeteria"), Room("Administration"));
            // Storage gets only its tint image, with no status or door.
            window.Storage = map.UI<Image>("Storage");
            GameObject reactor = root.UI("Reactor");
            window.fullRect = reactor.GetComponent<RectTransform>();
            // The days bar is 200×20.
            window.fullRect.sizeDelta = new Vector2(200, 20);
            window.fillImage = reactor.UI<Image>("Fill");
            window.fillRect = window.fillImage.rectTransform;
            window.daysText = reactor.UI<Text>("Days");
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>The shelter's skill rows (its BranchRow) read-only at the shelter's level; CloseButton.</summary>
        static TrainingProgressWindow Training()
        {
            GameObject root = Wire.UIPrefab("TrainingProgressWindow");
            var window = root.AddComponent<TrainingProgressWindow>();
            // A direct cast, so it throws InvalidCastException if the shelter's windowPrefab is
            // not a ShelterWindow.
            window.branchPrefab = ((ShelterWindow)BuildingPrefabs.Shelter.windowPrefab).branchPrefab;
            window.categoriesRect = root.UI("Categories").GetComponent<RectTransform>();
            GameObject rows = root.UI("SkillRows");
            // The loop uses the component's own skillRows length. With 3 rows it makes children
            // Row0 to Row2.
            for (int i = 0; i < window.skillRows.Length; i++)
            {
                window.skillRows[i] = rows.UI("Row" + i).GetComponent<RectTransform>();
            }
            window.levelText = root.UI<Text>("Level");
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>One slot per player (AssemblePlayer: portrait, ready mark), the countdown, StartButton (ready) and CloseButton.</summary>
        static AssembleWindow Assemble()
        {
            GameObject slot = Wire.UIPrefab("AssemblePlayer");
            var player = slot.AddComponent<AssembleWindowPlayer>();
            player.playerIcon = slot.UI<Image>("Portrait");
            player.readyIcon = slot.UI<Image>("Ready");
            // The 9 slots match the 9 names below, and index 0 is "Unknown". Adding a name without
            // enlarging the array throws IndexOutOfRangeException.
            player.characterSprites = new Sprite[9];
            string[] characters = { "Unknown", "William", "Cole", "Vivian", "Oliver", "Anna", "Chang", "Robin", "Jeffrey" };
            for (int i = 0; i < characters.Length; i++)
            {
                player.characterSprites[i] = Wire.Art<Sprite>("portrait_" + characters[i]);
            }
            (player.readySprite, player.notReadySprite) = (Wire.Art<Sprite>("ready"), Wire.Art<Sprite>("not_ready"));

            GameObject root = Wire.UIPrefab("AssembleWindow");
            var window = root.AddComponent<AssembleWindow>();
            window.playerObject = player;
            window.windowName = root.UI<Text>("Name");
            window.timerText = root.UI<Text>("Timer");
            // The countdown stays hidden until the window shows it.
            window.timerText.gameObject.SetActive(false);
            window.gridRect = root.UI("Players").GetComponent<RectTransform>();
            window.startButton = root.Button("StartButton", window.PressStart);
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>EnterButton (into the complex), CloseButton and the note shown in multiplayer.</summary>
        static ComplexEntranceWindow ComplexEntrance()
        {
            GameObject root = Wire.UIPrefab("ComplexEntranceWindow");
            var window = root.AddComponent<ComplexEntranceWindow>();
            window.mpText = root.UI("MultiplayerText", typeof(Text));
            root.Button("EnterButton", window.PressEnter);
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>The chat's text blocks, the reply buttons (ChatOption, clicked), the caret and CloseButton. The dialog graph
        /// is the inspector's: each part id the window names, its lines localization ids ("Dialog:LauraChat:D1"; "S" has three).</summary>
        static LauraChatWindow LauraChat()
        {
            // The option is built before the window, which keeps it as chatOption.
            GameObject option = Wire.UIPrefab("ChatOption");
            option.AddComponent<Image>();
            var chatOption = option.AddComponent<LauraChatOption>();
            chatOption.optionText = option.UI<Text>("Text");

            GameObject root = Wire.UIPrefab("LauraChatWindow");
            var window = root.AddComponent<LauraChatWindow>();
            window.chatOption = chatOption;
            GameObject texts = root.UI("ChatTexts");
            window.chatTextsRect = texts.GetComponent<RectTransform>();
            window.chatTexts = new List<LauraChatPart>();
            // Three text blocks, each 500 wide and 0 high, with only ChatText0 active at first.
            for (int i = 0; i < 3; i++)
            {
                Text text = texts.UI<Text>("ChatText" + i);
                text.rectTransform.sizeDelta = new Vector2(500, 0);
                text.gameObject.SetActive(i == 0);
                window.chatTexts.Add(new LauraChatPart { chatText = text });
            }
            window.optionsRect = root.UI("Options").GetComponent<RectTransform>();
            window.scrollbar = root.UI<Scrollbar>("Scrollbar");
            window.caret = root.UI<Image>("Caret");
            window.dialogList = new List<LauraDialogPart>();
            // These are 45 part ids: S, E, F, L, D1 to D22 and Va to Vs. They are split on single
            // spaces, so a doubled space would add an empty id.
            string parts = "S E F L D1 D2 D3 D4 D5 D6 D7 D8 D9 D10 D11 D12 D13 D14 D15 D16 D17 D18 D19 D20 D21 D22 "
                + "Va Vb Vc Vd Ve Vf Vg Vh Vi Vj Vk Vl Vm Vn Vo Vp Vq Vr Vs";
            foreach (string id in parts.Split(' '))
            {
                string line = "Dialog:LauraChat:" + id;
                // "D1" gets the single line "Dialog:LauraChat:D1". "S" gets
                // "Dialog:LauraChat:S_1", "_2" and "_3".
                window.dialogList.Add(new LauraDialogPart { id = id, dialogs = id == "S" ? new[] { line + "_1", line + "_2", line + "_3" } : new[] { line } });
            }
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }
    }
}

// The HUD's panels inside the GameInterface prefab: quest panel, chat, console, player list, subtitles, wake window,
// worn-out equipment list, the inventory bar and the map.
using UnityEngine;
using UnityEngine.UI;
using WildMap;

namespace Host
{
    public static class HudPanels
    {
        public static void AddTo(GameObject root, JournalIcon journalIcon)
        {
            QuestPanel(root, journalIcon);
            GameChat(root);
            Console(root);
            PlayerList(root);
            Subtitles(root);
            Wake(root);
            EquipmentCritical(root);
            Inventory(root);
            Map(root);
        }

        /// <summary>Quest objectives slide in here; the tutorial's panels are the panel's own children.</summary>
        static void QuestPanel(GameObject root, JournalIcon journalIcon)
        {
            GameObject go = root.UI("QuestPanel");
            var panel = go.AddComponent<QuestPanelUI>();
            panel.questObjectAnchor = go.UI("QuestObjectAnchor").GetComponent<RectTransform>();
            panel.questNotifAnchor = go.UI("QuestNotificationAnchor").GetComponent<RectTransform>();
            panel.JournalIcon = journalIcon;

            GameObject quest = Wire.UIPrefab("QuestObject");
            GameObject body = quest.UI("Body");
            Text questName = body.UI<Text>("Name");
            Text objective = body.UI<Text>("Objective");
            quest.AddComponent<QuestObjectController>().Set("questBody", body).Set("questNameText", questName).Set("questObjectiveText", objective);
            panel.questObject = quest;

            GameObject notification = Wire.UIPrefab("NewQuestNotification");
            GameObject animated = notification.UI("Animated");
            Text main = animated.UI<Text>("Text");
            Text fake = animated.UI<Text>("FakeText");
            notification.AddComponent<NewQuestNotification>().Set("animatedRect", animated.GetComponent<RectTransform>()).Set("mainText", main).Set("fakeText", fake);
            panel.newQuestNotification = notification;

            foreach (string tutorial in new[] { "skillTutorial", "grabShelterTutorial", "buildShelterTutorial", "buildWorkshopTutorial",
                "craftStoneAxeTutorial", "buildCampfireTutorial", "enterCellarTutorial", "throwRockTutorial" })
            {
                // Each string is both the child's name and the QuestPanelUI field it fills. Every
                // tutorial panel starts inactive.
                panel.Set(tutorial, go.UI(tutorial).Inactive());
            }
        }

        /// <summary>The chat (Return opens it; type a line into ChatInput). It also shows the game's system messages.</summary>
        static void GameChat(GameObject root)
        {
            GameObject go = root.UI("GameChat", typeof(CanvasGroup));
            // The chat input window starts inactive.
            GameObject window = go.UI("ChatWindow").Inactive();
            GameObject say = window.UI("Say", typeof(Text));
            GameObject input = window.UI("InputText", typeof(Text));
            var field = window.UI<InputField>("ChatInput");
            GameObject mask = go.UI("MessagesMask");
            GameObject list = mask.UI("MessagesList");
            GameObject chatText = list.UI("ChatText", typeof(Text));
            var chat = go.AddComponent<GameChatController>();
            // The listeners need the controller, so it is added first.
            field.onValueChanged.AddListener(chat.GameChatOnInput);
            field.onEndEdit.AddListener(chat.GameChatInputEnd);

            GameObject line = Wire.UIPrefab("MessagesLine");
            GameObject mainText = line.UI("Text", typeof(Text));
            // The nickname starts hidden.
            GameObject nickname = line.UI("Nickname", typeof(Text)).Inactive();
            var lineController = line.AddComponent<MessagesLineController>().Set("mainTextObject", mainText).Set("nicknameTextObject", nickname);

            chat.Set("chatWindowObject", window)
                .Set("sayTextObject", say)
                .Set("inputTextObject", input)
                .Set("chatTextObject", chatText)
                .Set("messagesListObject", list)
                .Set("messagesMaskObject", mask)
                .Set("chatInputField", field)
                .Set("messagesLineObject", lineController);
        }

        /// <summary>The developer console (opens only in editor or debug builds).</summary>
        static void Console(GameObject root)
        {
            // The console is its own prefab, not a child of root. Only the ConsoleController child
            // of root holds it.
            GameObject window = Wire.UIPrefab("Console");
            var input = window.UI<InputField>("ConsoleInput");
            Text text = window.UI<Text>("ConsoleText");
            var console = window.AddComponent<ConsoleObjectController>();
            console.consoleText = text;
            console.Set("consoleInput", input).Set("consoleTextRect", text.rectTransform);
            input.onValueChanged.AddListener(console.ConsoleOnInput);
            input.onEndEdit.AddListener(console.ConsoleInputEnd);
            SelectCalls.Join(input, console.OnInputSelect, console.OnInputDeselect);
            // "ConsoleController" is looked up under root and handed the console prefab.
            root.UI<ConsoleController>("ConsoleController").Set("consoleObject", window);
        }

        /// <summary>The multiplayer player list (held Tab).</summary>
        static void PlayerList(GameObject root)
        {
            GameObject go = root.UI("PlayerList", typeof(CanvasGroup));
            GameObject lines = go.UI("Lines");
            var list = go.AddComponent<PlayerListUI>();

            GameObject line = Wire.UIPrefab("PlayerListLine");
            GameObject daysPing = line.UI("DaysPing");
            GameObject kick = line.UI("KickButton", typeof(Image), typeof(Button));
            // The yes/no confirmation stays hidden until OpenKickButtons is called.
            GameObject kickCheck = line.UI("KickCheckButtons").Inactive();
            var playerLine = line.AddComponent<PlayerListUILine>();
            kick.GetComponent<Button>().onClick.AddListener(playerLine.OpenKickButtons);
            kickCheck.Button("KickYesButton", playerLine.KickConfirmed);
            kickCheck.Button("KickNoButton", playerLine.KickCanceled);
            playerLine.Set("nameText", line.UI<Text>("Name"))
                .Set("daysText", daysPing.UI<Text>("Days"))
                .Set("pingText", daysPing.UI<Text>("Ping"))
                .Set("avatar", line.UI<Image>("Avatar"))
                .Set("daysPingRect", daysPing.GetComponent<RectTransform>())
                .Set("kickButton", kick)
                .Set("kickCheckButtons", kickCheck);

            list.playerListLine = line;
            list.Set("playerListCanvasGroup", go.GetComponent<CanvasGroup>())
                .Set("playerListRect", lines.GetComponent<RectTransform>())
                .Set("daysPingRect", go.UI("DaysPingHeader").GetComponent<RectTransform>())
                .Set("kickRect", go.UI("KickHeader").GetComponent<RectTransform>());
        }

        static void Subtitles(GameObject root)
        {
            GameObject go = root.UI("Subtitles", typeof(CanvasGroup));
            var subtitles = go.AddComponent<SubtitlesController>();
            subtitles.speakerText = go.UI<Text>("Speaker");
            subtitles.subtitlesText = go.UI<Text>("Text");
        }

        /// <summary>Shown while sleeping in the shelter: WakeButton ends the sleep.</summary>
        static void Wake(GameObject root)
        {
            GameObject go = root.UI("WakeWindow");
            GameObject window = go.UI("Window");
            var wake = go.AddComponent<WakeWindow>();
            window.Button("WakeButton", wake.WakeButton);
            wake.Set("window", window);
        }

        static void EquipmentCritical(GameObject root)
        {
            GameObject go = root.UI("EquipmentCritical", typeof(CanvasGroup));
            GameObject item = Wire.UIPrefab("EquipmentCriticalItem");
            Image image = item.UI<Image>("Item");
            RectTransform bar = item.UI("Bar", typeof(Image)).GetComponent<RectTransform>();
            var critical = item.AddComponent<EquipmentCriticalItem>().Set("itemImage", image).Set("barRect", bar);
            go.AddComponent<EquipmentCriticalController>().Set("criticalItemPrefab", critical);
        }

        /// <summary>The local player's slots: the quick bar, the backpack panel (the backpack icon opens it) and the weapon in hand (hover WeaponSlot).</summary>
        static void Inventory(GameObject root)
        {
            GameObject go = root.UI("Inventory");
            GameObject quick = go.UI("QuickSlots");
            GameObject backpack = go.UI("Backpack");

            // Its pop-up starts off until a weapon is in hand.
            GameObject weapon = go.UI("WeaponSlot");
            weapon.AddComponent<WeaponItem>().Set("icon", weapon.UI<Image>("Icon"));
            weapon.AddComponent<PopUpController>().Set("CurrentPopUpType", PopUpType("WeaponSlot")).enabled = false;

            GameObject slot = Wire.UIPrefab("Slot");
            // Assigning a tag not defined in the project's tag list throws UnityException.
            slot.tag = "UI_Slot";
            Image icon = slot.UI<Image>("Icon");
            Text amount = slot.UI<Text>("Amount");
            GameObject selected = slot.UI("Selected").Inactive();
            var item = slot.AddComponent<InventoryItem>().Set("icon", icon).Set("amount", amount).Set("selectedFrame", selected);
            slot.AddComponent<PopUpController>().Set("CurrentPopUpType", PopUpType("Inventory"));

            go.AddComponent<PlayerInventoryUI>()
                .Set("slotPrefab", item)
                .Set("slotsParent", quick.GetComponent<RectTransform>())
                .Set("backpackParent", backpack.GetComponent<RectTransform>());
        }

        /// <summary>The world map window (M) with the icons layer and the coordinate rulers; GameInterface finds it among its children.</summary>
        static void Map(GameObject root)
        {
            GameObject map = root.UI("Map", typeof(CanvasGroup));
            GameObject focus = map.UI("MapFocus");
            GameObject content = focus.UI("Viewport").UI("Content");
            // The tiles grid and the icons layer share Content, so they scroll together.
            GameObject tiles = content.UI("Tiles", typeof(GridLayoutGroup));
            GameObject icons = content.UI("Icons");
            focus.UI("Parameters", typeof(MapFocusParameters));
            focus.UI("Columns", typeof(HorizontalLayoutGroup));
            focus.UI("Rows", typeof(VerticalLayoutGroup));
            var mapFocus = focus.AddComponent<MapFocus>();
            mapFocus.content = content.GetComponent<RectTransform>();
            focus.AddComponent<CoordinatesPanel>()
                .Set("m_horizontalScrollbar", focus.UI<Scrollbar>("HorizontalScrollbar"))
                .Set("m_verticalScrollbar", focus.UI<Scrollbar>("VerticalScrollbar"))
                .Set("m_horizontalCoordPrefab", Coordinate("ColumnNumber"))
                .Set("m_verticalCoordPrefab", Coordinate("RowNumber"));
            map.AddComponent<IconsCreator>().Set("m_IconsContainer", icons);
            map.AddComponent<PositionIcons>();
            var creator = map.AddComponent<MapCreator>();
            creator.Set("tilesContainer", tiles);
            // One marker sprite per character (None excluded), as MapController indexes them.
            creator.MarkerSprites = System.Array.ConvertAll(System.Enum.GetNames(typeof(PlayerCharacter)), n => Wire.Art<Sprite>("Marker" + n))[1..];
            map.Button("CloseMapButton", creator.CloseWindowButton);
        }

        /// <summary>The journal window (J): tabs JournalTab1..4 (current, completed, items, stats), the quest list and the chosen quest's objectives.</summary>
        public static GameObject Journal()
        {
            GameObject root = Wire.UIPrefab("Journal");
            var journal = root.AddComponent<JournalController>();
            var selectors = new GameObject[4];
            var texts = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                // The tab number is passed by name to OnClickTab. JournalTab3 calls OnClickTab(3),
                // so arguments run 1 to 4.
                Button tab = PersistentCall.Button(root, "JournalTab" + (i + 1), journal, "OnClickTab", i + 1);
                selectors[i] = tab.gameObject.UI("Selected").Inactive();
                texts[i] = tab.gameObject.UI<Text>("Text");
            }
            GameObject quests = root.UI("Quests");
            GameObject listMask = quests.UI("QuestListMask");
            GameObject list = listMask.UI("QuestList");
            GameObject objectivesMask = quests.UI("ObjectiveListMask");
            GameObject objectives = objectivesMask.UI("ObjectiveList");
            GameObject toggle = quests.Button("ToggleActiveButton", journal.PressToggleActive).gameObject;
            GameObject items = root.UI("Items").Inactive();
            GameObject stats = root.UI("Stats").Inactive();
            root.Button("CloseJournalButton", journal.CloseWindowButton);

            GameObject questLine = Wire.UIPrefab("QuestListLine");
            questLine.AddComponent<Image>();
            questLine.AddComponent<Button>();
            Text questName = questLine.UI<Text>("Name");
            Image flag = questLine.UI<Image>("Priority");
            questLine.AddComponent<QuestListLine>().Set("questNameText", questName).Set("priorityFlag", flag);

            GameObject objectiveLine = Wire.UIPrefab("ObjectiveListLine");
            Image check = objectiveLine.UI<Image>("CheckBox");
            Text objectiveText = objectiveLine.UI<Text>("Text");
            objectiveLine.AddComponent<ObjectiveListLine>().Set("checkBox", check).Set("objectiveText", objectiveText);

            GameObject questItem = Wire.UIPrefab("QuestItem");
            Image itemIcon = questItem.UI<Image>("Icon");
            Text count = questItem.UI<Text>("Count");
            questItem.AddComponent<PopUpController>();
            var item = questItem.AddComponent<QuestItem>().Set("itemIcon", itemIcon).Set("countText", count);

            journal.Set("tabSelector", selectors)
                .Set("tabText", texts)
                .Set("tabCompletedCanvasGroup", selectors[1].transform.parent.gameObject.AddComponent<CanvasGroup>())
                .Set("screenQuests", quests)
                .Set("toggleActiveButton", toggle)
                .Set("screenItems", items)
                .Set("screenStats", stats)
                .Set("questListMaskRect", listMask.GetComponent<RectTransform>())
                .Set("questListRect", list.GetComponent<RectTransform>())
                .Set("listSeparatorRect", list.UI("Separator").GetComponent<RectTransform>())
                .Set("listSecondaryRect", list.UI("Secondary").GetComponent<RectTransform>())
                .Set("descriptionRect", quests.UI("Description").GetComponent<RectTransform>())
                .Set("toggleActiveRect", toggle.GetComponent<RectTransform>())
                .Set("objectiveListRect", objectives.GetComponent<RectTransform>())
                .Set("objectiveListMaskRect", objectivesMask.GetComponent<RectTransform>())
                .Set("questInventoryRect", items.UI("QuestInventory").GetComponent<RectTransform>())
                .Set("currentQuestName", quests.UI<Text>("QuestName"))
                .Set("currentQuestDesc", quests.UI<Text>("QuestDescription"))
                .Set("questListLine", questLine)
                .Set("objectiveListLine", objectiveLine)
                .Set("toggleActiveButtonText", toggle.UI<Text>("Text"))
                .Set("questListScrollbar", listMask.UI<Scrollbar>("Scrollbar"))
                .Set("objectiveListScrollbar", objectivesMask.UI<Scrollbar>("Scrollbar"))
                .Set("questItemObject", item);
            return root;
        }

        /// <summary>The equipment window (C): one slot per equipment type (helm, body, arrows, weapon, boots, tools) and the second weapon.</summary>
        public static GameObject EquipmentWindow()
        {
            GameObject root = Wire.UIPrefab("EquipmentWindow");
            var window = root.AddComponent<global::EquipmentWindow>();
            window.thisBG = root.AddComponent<Image>();
            window.thisLabel = root.UI<Image>("Label");
            window.thisTitle = root.UI<Text>("Title");
            window.myKey = root.UI<Text>("SwapKey");
            window.thisExit = root.Button("CloseEquipmentButton", window.CloseWindowButton).GetComponent<Image>();
            root.Button("SwapButton", window.SwapButton);
            // Six slot types. The item type is ItemType.Helm + i, so ItemType's values from Helm
            // must follow SlotType's order 0 to 5. Slot 0 gets Helm and slot 5 gets Helm + 5.
            var empty = new Sprite[6];
            for (int i = 0; i < 6; i++)
            {
                var slot = (EquipmentItem.SlotType)i;
                // Empty sprites are named after the slot type, as in "Empty" plus the SlotType
                // name.
                empty[i] = Wire.Art<Sprite>("Empty" + slot);
                window.equipmentSlots.Add(EquipmentSlot(root, slot + "Slot", slot, (ItemType)((int)ItemType.Helm + i)).gameObject);
            }
            window.emptySprites = empty;
            // The second weapon slot reuses the PrimaryWeapon slot type with ItemType.Weapon.
            window.secWeaponSlot = EquipmentSlot(root, "SecondWeaponSlot", EquipmentItem.SlotType.PrimaryWeapon, ItemType.Weapon);
            // A weapon dropped on the second weapon's slot swaps the weapons.
            window.secWeaponSlot.tag = "UI_SecWeapon";
            return root;
        }

        static EquipmentSlot EquipmentSlot(GameObject parent, string name, EquipmentItem.SlotType slotType, ItemType itemType)
        {
            GameObject go = parent.UI(name);
            GameObject itemGo = go.UI("Item", typeof(CanvasGroup));
            var item = itemGo.AddComponent<EquipmentItem>();
            item.thisImage = itemGo.AddComponent<Image>();
            item.amount = itemGo.UI<Text>("Amount");
            item.slotID = slotType;
            item.Set("currentItemType", itemType);
            // Each equipment pop-up starts disabled.
            itemGo.AddComponent<PopUpController>().Set("CurrentPopUpType", PopUpType("Equipment")).enabled = false;
            // The tag has to exist in the project's tag list, as for the inventory slot.
            go.tag = "UI_Slot";
            var slot = go.AddComponent<global::EquipmentSlot>();
            slot.thisImage = go.AddComponent<Image>();
            slot.BGSprite = new[] { Wire.Art<Sprite>("SlotBackground"), Wire.Art<Sprite>("SlotHighlighted") };
            slot.Set("currentItemType", itemType);
            return slot;
        }

        /// <summary>A PopUpController's kind (its enum is private to it), as the inspector sets it.</summary>
        static object PopUpType(string name) =>
            System.Enum.Parse(typeof(PopUpController).GetNestedType("PopUpType", System.Reflection.BindingFlags.NonPublic), name);

        /// <summary>
        /// A ruler label prefab with a single Text child. It is used for both the column and the
        /// row numbers.
        /// </summary>
        static Coordinate Coordinate(string name)
        {
            GameObject root = Wire.UIPrefab(name);
            root.UI<Text>("Text");
            return root.AddComponent<Coordinate>();
        }
    }
}

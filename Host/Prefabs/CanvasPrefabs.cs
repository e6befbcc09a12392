// The prefabs GUICanvasSoul's fields hold for its messages: stat bars over actors, the death screen, the save-error
// window, thought and speech bubbles, pop-ups, the target-lock icon, the skip-tutorial window, the results at an ending.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds every prefab once into static fields so each GUICanvasSoul can be filled from the
    /// same set. Build must run before SetInto, or SetInto copies nulls, which is the default of
    /// these fields.
    /// </summary>
    public static class CanvasPrefabs
    {
        static GameObject s_StatBar, s_Death, s_Exception, s_Mind, s_Bubble, s_PopUpWorld, s_ItemPopUp, s_LockOn, s_SkipTutorial, s_OtherPlayer, s_Results;
        static PopUpUIWindow s_PopUpWindow;

        /// <summary>
        /// Each call builds a new set and overwrites every field. Earlier objects are only dropped
        /// here, not destroyed.
        /// </summary>
        public static void Build()
        {
            s_StatBar = StatBar();
            s_Death = DeathMessage();
            s_Exception = ExceptionWindow();
            s_Mind = Mind();
            s_Bubble = MessageBubble();
            s_PopUpWorld = PopUpWorld();
            s_ItemPopUp = Root("ItemPopUp", typeof(Text));
            s_LockOn = Root("LockOnIcon", typeof(Image), typeof(LockOnIcon));
            s_SkipTutorial = SkipTutorialWindow();
            s_OtherPlayer = OtherPlayerConnecting();
            s_Results = Results();
            // Kept as the component rather than its GameObject, because soul.popUpWindow is typed
            // PopUpUIWindow.
            s_PopUpWindow = PopUpWindow();
        }

        /// <summary>Sets the prefab fields of the scene's GUICanvasSoul.</summary>
        public static void SetInto(GUICanvasSoul soul)
        {
            soul.statBarObject = s_StatBar;
            soul.deathMessageObject = s_Death;
            soul.exceptionObject = s_Exception;
            soul.mindObject = s_Mind;
            soul.messageBubbleObject = s_Bubble;
            soul.popUpWorldObject = s_PopUpWorld;
            soul.itemPopUpObject = s_ItemPopUp;
            soul.lockOnIconObject = s_LockOn;
            soul.skipTutorialWindowObject = s_SkipTutorial;
            soul.otherPlayerConnectingMessageObject = s_OtherPlayer;
            soul.resultsObject = s_Results;
            soul.popUpWindow = s_PopUpWindow;
        }

        /// <summary>
        /// Adds the components in the order given. With no types it returns the bare prefab from
        /// Wire.UIPrefab.
        /// </summary>
        static GameObject Root(string name, params System.Type[] components)
        {
            GameObject root = Wire.UIPrefab(name);
            foreach (System.Type t in components)
            {
                root.AddComponent(t);
            }
            return root;
        }

        /// <summary>A bar over an actor: background, main bar and the allocated part (each bar an Image).</summary>
        static GameObject StatBar()
        {
            GameObject root = Root("StatBar");
            RectTransform background = root.UI("Background", typeof(Image)).GetComponent<RectTransform>();
            RectTransform main = root.UI("MainBar", typeof(Image)).GetComponent<RectTransform>();
            RectTransform allocate = root.UI("AllocateBar", typeof(Image)).GetComponent<RectTransform>();
            // The strings name fields of StatBarController. The compiler does not check them, so
            // renaming a field there needs the same change here.
            root.AddComponent<StatBarController>().Set("m_Background", background).Set("m_MainBar", main).Set("m_AllocateBar", allocate);
            return root;
        }

        /// <summary>The death screen; its RestartButton resurrects the player.</summary>
        static GameObject DeathMessage()
        {
            GameObject root = Root("DeathMessage", typeof(CanvasGroup));
            Text label = root.UI<Text>("Label");
            Text days = root.UI<Text>("DaysCount");
            Text restartDesc = root.UI<Text>("RestartDescription");
            // global:: is required because the method DeathMessage in this class hides the type of
            // the same name.
            var message = root.AddComponent<global::DeathMessage>();
            // The component has to exist before the button, since the click listener is its
            // RestartButton method.
            Button restart = root.Button("RestartButton", message.RestartButton);
            message.labelRect = label.rectTransform;
            message.daysCountRect = days.rectTransform;
            message.labelText = label;
            message.daysCountText = days;
            message.restartDescText = restartDesc;
            message.restartText = restart.gameObject.UI<Text>("Text");
            // The restart button starts inactive. The component gets 1f as buttonDelayTime.
            message.Set("RestartButtonObject", restart.gameObject.Inactive()).Set("buttonDelayTime", 1f);
            return root;
        }

        static GameObject ExceptionWindow()
        {
            GameObject root = Root("SaveExceptionMessage");
            Text title = root.UI<Text>("Title");
            Text text = root.UI<Text>("Text");
            // The component comes first so that CloseButton can bind to its OnCloseButton.
            var message = root.AddComponent<SaveExceptionMessage>().Set("_titleText", title).Set("_text", text);
            root.Button("CloseButton", message.OnCloseButton);
            return root;
        }

        static GameObject Mind()
        {
            GameObject root = Root("Mind");
            GameObject mind = root.UI("Mind");
            GameObject speech = root.UI("Speech");
            GameObject chat = root.UI("Chat");
            // Each of mind, speech and chat gets its own RectTransform and its own Text child.
            root.AddComponent<MindObjectController>()
                .Set("mindRect", mind.GetComponent<RectTransform>())
                .Set("speechRect", speech.GetComponent<RectTransform>())
                .Set("chatRect", chat.GetComponent<RectTransform>())
                .Set("mindText", mind.UI<Text>("Text"))
                .Set("speechText", speech.UI<Text>("Text"))
                .Set("chatText", chat.UI<Text>("Text"));
            return root;
        }

        static GameObject MessageBubble()
        {
            GameObject root = Root("MessageBubble");
            Text text = root.UI<Text>("Text");
            root.AddComponent<MessageBubbleController>().Set("myText", text);
            return root;
        }

        static GameObject PopUpWorld()
        {
            GameObject root = Root("PopUpWorld", typeof(CanvasGroup));
            GameObject animated = root.UI("Animated");
            var popUp = root.AddComponent<PopUpWorldUI>();
            popUp.animatedRect = animated.GetComponent<RectTransform>();
            popUp.myText = animated.UI<Text>("Text");
            popUp.myIcon = animated.UI<Image>("Icon");
            // Index 0 is wood and index 1 is stone. Any code that indexes resSprites depends on
            // this order.
            popUp.resSprites = new[] { Wire.Art<Sprite>("res_wood"), Wire.Art<Sprite>("res_stone") };
            return root;
        }

        /// <summary>The tooltip a PopUpController opens over a hovered icon: the name, the description with its detail lines, the costs.</summary>
        static PopUpUIWindow PopUpWindow()
        {
            GameObject root = Root("PopUpWindow");
            var window = root.AddComponent<PopUpUIWindow>();
            window.nameText = root.UI<Text>("Name");
            GameObject info = root.UI("AdditionalInfo");
            window.descText = info.UI<Text>("Description");
            window.durabilityText = info.UI<Text>("Durability");
            window.damageText = info.UI<Text>("Damage");
            window.equipText = info.UI<Text>("Equip");
            window.cookText = info.UI<Text>("Cook");
            window.builtText = info.UI<Text>("Built");
            window.reqShelterUpgradeText = info.UI<Text>("RequiresShelterUpgrade");
            window.upgradeReqsText = info.UI<Text>("UpgradeRequirements");
            window.usableText = info.UI<Text>("Usable");
            window.placeableText = info.UI<Text>("Placeable");
            GameObject resources = root.UI("Resources");
            window.resWoodText = resources.UI<Text>("Wood");
            window.resStoneText = resources.UI<Text>("Stone");
            window.resLeatherText = resources.UI<Text>("Leather");
            window.resIronText = resources.UI<Text>("Iron");
            // Set returns the component here, because this method returns a PopUpUIWindow.
            return window.Set("additionalInfoObject", info).Set("resourcesObject", resources).Set("fontRegular", Wire.Art<Font>("Regular"));
        }

        /// <summary>Asks whether to skip the tutorial: SkipTutorialButton or PlayTutorialButton.</summary>
        static GameObject SkipTutorialWindow()
        {
            GameObject root = Root("SkipTutorialWindow");
            // global:: is needed for the same reason as in DeathMessage, since this method's name
            // matches the type.
            var window = root.AddComponent<global::SkipTutorialWindow>();
            root.Button("SkipTutorialButton", window.SkipTutorial);
            root.Button("PlayTutorialButton", window.CloseSkipWindow);
            return root;
        }

        static GameObject OtherPlayerConnecting()
        {
            GameObject root = Root("OtherPlayerConnectingMessage");
            GameObject message = root.UI("Message");
            Text text = message.UI<Text>("Text");
            Image image = message.UI<Image>("Image");
            message.AddComponent<OtherPlayerConnectingMessage>().Set("_text", text).Set("_image", image);
            return root;
        }

        /// <summary>The results at an ending: its counters, one row per player (escaped or left behind), OpenGameButton and ResultsQuitButton.</summary>
        static GameObject Results()
        {
            GameObject root = Root("ResultsWindow", typeof(CanvasGroup));
            var window = root.AddComponent<ResultsWindow>();
            window.reachedEnding = root.UI<Text>("ReachedEnding");
            window.endingDesc = root.UI<Text>("EndingDescription");
            window.sideQuestsCount = root.UI<Text>("SideQuests");
            window.radiostationsCount = root.UI<Text>("Radiostations");
            window.warehousesCount = root.UI<Text>("Warehouses");
            window.anomaliesCount = root.UI<Text>("Anomalies");
            window.timeAmount = root.UI<Text>("Time");
            window.escapedPlayersBay = root.UI("EscapedPlayers").GetComponent<RectTransform>();
            window.leftBehindPlayersBay = root.UI("LeftBehindPlayers").GetComponent<RectTransform>();
            window.openGameButton = root.Button("OpenGameButton", window.ButtonOpenGame);
            window.openGameButtonText = window.openGameButton.gameObject.UI<Text>("Text");
            window.openGameDesc = root.UI<Text>("OpenGameDescription");
            // The open-game description starts hidden.
            window.openGameDesc.gameObject.SetActive(false);
            root.Button("ResultsQuitButton", window.ButtonQuit);

            // The player row is a separate prefab built by Root, not a child of the window. The
            // window keeps it in resultsPlayer as the row to copy.
            GameObject row = Root("ResultsPlayer");
            var player = row.AddComponent<ResultsPlayer>();
            player.rankText = row.UI<Text>("Rank");
            player.characterIcon = row.UI<Image>("Character");
            player.nameText = row.UI<Text>("Name");
            player.daysText = row.UI<Text>("Days");
            player.deathsText = row.UI<Text>("Deaths");
            player.totalDaysText = row.UI<Text>("TotalDays");
            player.skillsText = row.UI<Text>("Skills");
            window.resultsPlayer = player;
            return root;
        }
    }
}

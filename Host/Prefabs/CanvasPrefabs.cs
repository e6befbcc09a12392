// The prefabs GUICanvasSoul's fields hold for its messages: stat bars over actors, the death screen, the save-error
// window, thought and speech bubbles, pop-ups, the target-lock icon, the skip-tutorial window.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class CanvasPrefabs
    {
        static GameObject s_StatBar, s_Death, s_Exception, s_Mind, s_Bubble, s_PopUpWorld, s_ItemPopUp, s_LockOn, s_SkipTutorial, s_OtherPlayer;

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
        }

        static GameObject Root(string name, params System.Type[] components)
        {
            GameObject root = EngineLoop.NewPrefab(name);
            root.AddComponent<RectTransform>();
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
            var message = root.AddComponent<global::DeathMessage>();
            Button restart = root.Button("RestartButton", message.RestartButton);
            message.labelRect = label.rectTransform;
            message.daysCountRect = days.rectTransform;
            message.labelText = label;
            message.daysCountText = days;
            message.restartDescText = restartDesc;
            message.restartText = restart.gameObject.UI<Text>("Text");
            message.Set("RestartButtonObject", restart.gameObject.Inactive()).Set("buttonDelayTime", 1f);
            return root;
        }

        static GameObject ExceptionWindow()
        {
            GameObject root = Root("SaveExceptionMessage");
            Text title = root.UI<Text>("Title");
            Text text = root.UI<Text>("Text");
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
            popUp.resSprites = new[] { Wire.Art<Sprite>("res_wood"), Wire.Art<Sprite>("res_stone") };
            return root;
        }

        /// <summary>Asks whether to skip the tutorial: SkipTutorialButton or PlayTutorialButton.</summary>
        static GameObject SkipTutorialWindow()
        {
            GameObject root = Root("SkipTutorialWindow");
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
    }
}

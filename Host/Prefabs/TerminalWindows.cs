// The windows terminals and endings open (GUICanvasSoul's fields): the transit window, the door-code keypad, the terminals'
// messages, the seated controls hint, the instant camera, the ending text and the end screen; and the fetch terminal's window.
using System;
using QuestSys.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class TerminalWindows
    {
        static TransitWindow s_Transit;
        static TheDoorCombination s_Combination;
        static QuestMessageWindow s_QuestMessage;
        static ControlHintWindow s_ControlHint;
        static TheDoorLOWPOLYROID s_Photo;
        static GameObject s_EndingText, s_EndScreen;

        /// <summary>The fetch terminal's window, for the Building of a fetch terminal (TaskItemTakerTerminal).</summary>
        public static BuildingWindow ItemTakerWindow { get; private set; }

        /// <summary>After BuildingPrefabs: the fetch window takes the chest's slot row.</summary>
        public static void Build()
        {
            s_Transit = Transit();
            s_Combination = Combination();
            s_QuestMessage = QuestMessage();
            s_ControlHint = ControlHint();
            s_Photo = Photo();
            // The ending text over the interface, and the end screen over the whole canvas: art only.
            s_EndingText = Wire.UIPrefab("EndingText");
            s_EndScreen = Wire.UIPrefab("EndScreen");
            ItemTakerWindow = ItemTaker();
        }

        public static void SetInto(GUICanvasSoul soul)
        {
            soul.transitWindow = s_Transit;
            soul.combinationWindow = s_Combination;
            soul.questMessageWindow = s_QuestMessage;
            soul.controlHintWindow = s_ControlHint;
            soul.lowpolyroidWindow = s_Photo;
            soul.endingObject = s_EndingText;
            soul.Set("endScreen", s_EndScreen);
        }

        /// <summary>One button per destination, in Destinations order, named after it ("HarringtonButton").</summary>
        static TransitWindow Transit()
        {
            GameObject root = Wire.UIPrefab("TransitWindow");
            var window = root.AddComponent<TransitWindow>();
            string[] names = Enum.GetNames(typeof(Destinations));
            window.destinationButtons = new Button[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                window.destinationButtons[i] = root.UI<Button>(names[i] + "Button");
                window.destinationButtons[i].gameObject.AddComponent<Image>();
            }
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>Six digit fields (Digit0..Digit5), the check button and the error line.</summary>
        static TheDoorCombination Combination()
        {
            GameObject root = Wire.UIPrefab("CombinationWindow");
            var window = root.AddComponent<TheDoorCombination>();
            window.inputs = new InputField[6];
            for (int i = 0; i < 6; i++)
            {
                window.inputs[i] = root.UI<InputField>("Digit" + i);
                EditCall.OnValueChanged(window.inputs[i], window, "CheckButton");
            }
            window.errorText = root.UI<Text>("Error");
            window.errorText.enabled = false;
            window.checkButton = root.Button("CheckButton", window.CheckCode);
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>A terminal's message: its title (Name), the text, a picture or a quest item below it; CloseButton.</summary>
        static QuestMessageWindow QuestMessage()
        {
            GameObject root = Wire.UIPrefab("QuestMessageWindow");
            root.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 0);
            GameObject label = root.UI("Label");
            label.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 40);
            GameObject background = root.UI("Background", typeof(Image));
            background.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 0);
            Text text = background.UI<Text>("Text");
            text.rectTransform.sizeDelta = new Vector2(560, 0);
            GameObject item = background.UI("QuestItem").Inactive();
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            var window = root.AddComponent<QuestMessageWindow>()
                .Set("mainText", text.gameObject.Inactive().GetComponent<Text>())
                .Set("nameText", label.UI<Text>("Name"))
                .Set("mainImage", background.UI<Image>("Image").gameObject.Inactive().GetComponent<Image>())
                .Set("questItemImage", item.UI<Image>("Icon"))
                .Set("questItemDisplay", item)
                .Set("labelRect", label.GetComponent<RectTransform>())
                .Set("bgRect", background.GetComponent<RectTransform>())
                .Set("questItemDisplayRect", item.GetComponent<RectTransform>())
                .Set("maxWindowWidth", 600f).Set("maxWindowHeight", 500f)
                .Set("paddingLeft", 20f).Set("paddingRight", 20f).Set("paddingTop", 20f).Set("paddingBottom", 20f).Set("spacing", 10f);
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>The controls while seated (medical bed, turret): one line per hint from the Hint prefab; CloseButton stands up.</summary>
        static ControlHintWindow ControlHint()
        {
            GameObject root = Wire.UIPrefab("ControlHintWindow");
            var window = root.AddComponent<ControlHintWindow>();
            window.hintObject = Wire.UIPrefab("Hint").AddComponent<Text>();
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>The instant camera: the view, the photo it takes, the flash and PictureButton (takes it, then closes).</summary>
        static TheDoorLOWPOLYROID Photo()
        {
            GameObject root = Wire.UIPrefab("LowpolyroidWindow");
            var window = root.AddComponent<TheDoorLOWPOLYROID>();
            window.screenshotView = root.UI<RawImage>("ScreenshotView");
            window.finalPhoto = root.UI<RawImage>("FinalPhoto");
            window.finalPhoto.enabled = false;
            window.whiteFlash = root.UI<Image>("WhiteFlash");
            window.whiteFlash.color = Color.clear;
            window.infoText = root.UI<Text>("Info");
            window.infoText.enabled = false;
            window.pictureButton = root.Button("PictureButton", window.TakePicture);
            window.buttonText = window.pictureButton.gameObject.UI<Text>("Text");
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>The fetch terminal's window (its Building's windowPrefab): the slot for the asked items (the chest's slot row),
        /// what it asks for, the answer line and OkButton, which hands them over.</summary>
        static BuildingWindow ItemTaker()
        {
            GameObject root = Wire.UIPrefab("TaskItemTakerWindow");
            GameObject slots = BuildingPrefabs.Chest.windowPrefab.transform.Find("Slots").gameObject;
            UnityEngine.Object.Instantiate(slots, root.transform, false).name = "Slots";
            var window = root.AddComponent<TaskItemTakerWindow>();
            window.Set("RequiredItemDescription", root.UI<Text>("RequiredItem")).Set("Description", root.UI<Text>("Description"))
                .Set("okButton", root.Button("OkButton", window.OnConfirm));
            return window;
        }
    }
}

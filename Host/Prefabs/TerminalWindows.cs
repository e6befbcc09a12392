// The windows terminals open (GUICanvasSoul's fields): the transit window and the door-code keypad.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class TerminalWindows
    {
        static TransitWindow s_Transit;
        static TheDoorCombination s_Combination;

        public static void Build()
        {
            s_Transit = Transit();
            s_Combination = Combination();
        }

        public static void SetInto(GUICanvasSoul soul)
        {
            soul.transitWindow = s_Transit;
            soul.combinationWindow = s_Combination;
        }

        static GameObject Prefab(string name)
        {
            GameObject root = EngineLoop.NewPrefab(name);
            root.AddComponent<RectTransform>();
            return root;
        }

        /// <summary>One button per destination, in Destinations order, named after it ("HarringtonButton").</summary>
        static TransitWindow Transit()
        {
            GameObject root = Prefab("TransitWindow");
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
            GameObject root = Prefab("CombinationWindow");
            var window = root.AddComponent<TheDoorCombination>();
            window.inputs = new InputField[6];
            for (int i = 0; i < 6; i++)
            {
                window.inputs[i] = root.UI<InputField>("Digit" + i);
                var call = window.inputs[i].gameObject.AddComponent<CheckOnChange>();
                call.window = window;
                window.inputs[i].onValueChanged.AddListener(call.Changed);
            }
            window.errorText = root.UI<Text>("Error");
            window.errorText.enabled = false;
            window.checkButton = root.Button("CheckButton", window.CheckCode);
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }
    }

    /// <summary>Stand-in for the keypad fields' inspector-set onValueChanged call to TheDoorCombination.CheckButton().</summary>
    public class CheckOnChange : MonoBehaviour
    {
        public TheDoorCombination window;

        public void Changed(string text) => window.CheckButton();
    }
}

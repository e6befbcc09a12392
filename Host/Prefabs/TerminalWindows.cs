// The windows terminals and endings open (GUICanvasSoul's fields): the transit window, the door-code keypad, the results.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class TerminalWindows
    {
        static TransitWindow s_Transit;
        static TheDoorCombination s_Combination;
        static GameObject s_Results;

        public static void Build()
        {
            s_Transit = Transit();
            s_Combination = Combination();
            s_Results = Results();
        }

        public static void SetInto(GUICanvasSoul soul)
        {
            soul.transitWindow = s_Transit;
            soul.combinationWindow = s_Combination;
            soul.resultsObject = s_Results;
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

        /// <summary>The end-of-game results: the ending reached, the counters, one row per player; OpenGameButton plays on.</summary>
        static GameObject Results()
        {
            GameObject row = Prefab("ResultsPlayer");
            var player = row.AddComponent<ResultsPlayer>();
            (player.rankText, player.nameText, player.daysText) = (row.UI<Text>("Rank"), row.UI<Text>("Name"), row.UI<Text>("Days"));
            (player.deathsText, player.totalDaysText, player.skillsText) = (row.UI<Text>("Deaths"), row.UI<Text>("TotalDays"), row.UI<Text>("Skills"));
            player.characterIcon = row.UI<Image>("Character");

            GameObject root = Prefab("ResultsWindow");
            root.AddComponent<CanvasGroup>();
            var window = root.AddComponent<ResultsWindow>();
            (window.reachedEnding, window.endingDesc, window.sideQuestsCount) = (root.UI<Text>("ReachedEnding"), root.UI<Text>("EndingDescription"), root.UI<Text>("SideQuests"));
            (window.radiostationsCount, window.warehousesCount, window.anomaliesCount) = (root.UI<Text>("Radiostations"), root.UI<Text>("Warehouses"), root.UI<Text>("Anomalies"));
            window.timeAmount = root.UI<Text>("Time");
            window.escapedPlayersBay = root.UI("EscapedPlayers").GetComponent<RectTransform>();
            window.leftBehindPlayersBay = root.UI("LeftBehindPlayers").GetComponent<RectTransform>();
            window.openGameButton = root.Button("OpenGameButton", window.ButtonOpenGame);
            window.openGameButtonText = window.openGameButton.gameObject.UI<Text>("Text");
            window.openGameDesc = root.UI<Text>("OpenGameDescription");
            window.openGameDesc.gameObject.SetActive(false);
            window.resultsPlayer = player;
            return root;
        }
    }

    /// <summary>Stand-in for the keypad fields' inspector-set onValueChanged call to TheDoorCombination.CheckButton().</summary>
    public class CheckOnChange : MonoBehaviour
    {
        public TheDoorCombination window;

        public void Changed(string text) => window.CheckButton();
    }
}

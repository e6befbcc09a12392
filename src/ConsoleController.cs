/*
 * Toggles a developer console prefab as a child of this object, but only in the editor, in debug
 * builds or when the cheat signature matches. Opening spawns the prefab, hands it this controller
 * and the saved log text, and freezes the local player's movement, attack and rotation. Closing
 * destroys the instance and restores movement. The canvas singleton's consoleOpen flag records
 * whether a console exists, and ConsoleLog lives on this controller, so history carries over
 * between instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConsoleController : MonoBehaviour
{
    [SerializeField]
    private GameObject consoleObject;
    private string consoleLog;
    private List<string> consoleCommandHistory = new List<string>();
    private GUICanvasSoul canvassoul;
    private GameObject console;
    public string ConsoleLog { get { return consoleLog; } set { consoleLog = value; } }
    public List<string> ConsoleCommandHistory { get { return consoleCommandHistory; } set { consoleCommandHistory = value; } }

    private void Start()
    {
        canvassoul = GUICanvasSoul.Instance;
        // Registers with the game interface in Start so that other code can reach this controller
        // once the scene runs.
        canvassoul.GameInterface.ConsoleController = this;
    }

    public void InstConsole()
    {
        bool isDevelopment = Application.isEditor || Debug.isDebugBuild || BuildProperties.CheckCheatSignature() == BuildProperties.CheatSignature.SignatureCorrect;

        if (!isDevelopment)
            return;

        // The toggle is ignored while the game is paused, while any other window is open, or
        // before a local player exists.
        if (GUICanvasSoul.IsPause == false && canvassoul.IsNoOpenWindows() && Player.local != null)
        {
            if (canvassoul.consoleOpen == false)
            {
                canvassoul.consoleOpen = true;
                console = Instantiate(consoleObject, transform.position, Quaternion.identity);
                console.transform.SetParent(gameObject.transform, true);
                console.transform.localScale = Vector3.one;
                console.transform.localPosition = Vector3.zero;
                var tmp = console.GetComponent<ConsoleObjectController>();
                tmp.consoleController = this;
                tmp.SetHistoryLog(ConsoleLog);
                // The "console" key here pairs with the one CloseConsole clears, so closing lifts
                // only this movement block.
                Player.local.control.setCanMove("console", false);
                Player.local.control.SetBlockAttackAndRotation(true);
            }
            else
            {
                CloseConsole();
                // CloseConsole restores only movement, so this toggle path lifts the attack and
                // rotation block itself.
                Player.local.control.SetBlockAttackAndRotation(false);
            }
        }

    }

    public void CloseConsole()
    {
        canvassoul.consoleOpen = false;

        if (GUICanvasSoul.Instance.textInput == true)
        {
            GUICanvasSoul.Instance.textInput = false;
        }

        if (Player.local != null)
        {
            Player.local.control.setCanMove("console", true);
        }
        Destroy(console);
    }
}

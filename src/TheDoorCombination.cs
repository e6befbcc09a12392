/*
 * A six-digit entry window for the gate terminal's code. SetCode must be called before Start,
 * because Start reads code.Length. Start pre-fills and locks one digit for each completed find
 * task, CheckButton enables the check only when all six fields hold text, and CheckCode compares
 * the entry with the code digit by digit. A full match performs the terminal and closes the
 * window; a mismatch plays an error sound and clears the editable fields. Closing through the
 * canvas event releases the input and move blocks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TheDoorCombination : MonoBehaviour
{
    GUICanvasSoul canvassoul;
    public Text errorText;
    public Button checkButton;
    public InputField[] inputs;
    int[] tempcode;
    int[] code;
    SideQuest11.GatesTerminal gatesTerminal;

    public string myID = "combination";
    //--------------
    public void SetCode(int[] _code, SideQuest11.GatesTerminal _gatesTerminal)
    {
        code = _code;
        gatesTerminal = _gatesTerminal;
    }
    //----------
    void Start()
    {
        canvassoul = GUICanvasSoul.Instance;
        canvassoul.closeWindowEvent += CloseWindow;
        canvassoul.moveBlocker = true;
        GUICanvasSoul.Instance.windowWithInputOpen = true;
        tempcode = new int[code.Length];

        int i = 0;
        bool code1 = false;
        // Only the number of completed "S11Find1" to "S11Find6" tasks matters, not which ones.
        // With four done, fields 1–4 show the code locked, and fields 5–6 start empty with field 5
        // focused.
        for (int j = 6; j >= 1; j--)
        {
            if (Singleton<QuestSystem>.GetInstance().IsTaskCompleted("S11TheDoor", "S11Find" + j.ToString()))
                i++;
        }
        for (int k = 0; k < 6; k++)
        {
            if (i > 0)
            {
                tempcode[k] = code[k];
                inputs[k].text = tempcode[k].ToString();
                inputs[k].interactable = false;
                i--;
            }
            else
            {
                tempcode[k] = -1;
                inputs[k].text = "";
                if (!code1)
                {
                    inputs[k].ActivateInputField();
                    code1 = true;
                }
            }
        }
        CheckButton();
    }

    public void CheckButton()
    {
        bool notEnoughDigits = false;
        // Called at the end of Start and again by the input fields' UI events, which are set
        // outside this code.
        for (int i = 0; i < 6; i++)
        {
            if (inputs[i].text == "")
                notEnoughDigits = true;
        }
        checkButton.interactable = !notEnoughDigits;
    }

    public void CheckCode()
    {
        // Every field is parsed as a whole number; the check button only becomes interactable once
        // no field is empty.
        for (int i = 0; i < inputs.Length; i++)
        {
            tempcode[i] = Convert.ToInt32(inputs[i].text);
        }
        for (int i = 0; i < tempcode.Length; i++)
        {
            if (tempcode[i] == code[i])
            {
                // Success is reached only when the last digit also matches, so the window closes
                // after a full match and never earlier.
                if (i == tempcode.Length - 1)
                {
                    if (gatesTerminal != null)
                    {
                        gatesTerminal.Perform(true);
                    }
                    CloseWindowButton();
                }
            }
            else
            {
                // The first mismatch shows the error and clears only the fields that are still
                // interactable, so the digits revealed by tasks stay; break stops any further
                // comparison.
                BackgroundSound.instance.PlaySound("NoResources", 0);
                errorText.enabled = true;
                for (int j = 0; j < inputs.Length; j++)
                {
                    if (inputs[j].interactable)
                        inputs[j].text = "";
                }
                break;
            }
        }
    }

    public void CloseWindowButton()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        canvassoul.CloseWindow(myID);
    }

    /// <summary>
    /// Runs for every window close on the canvas, but acts only on this window's id before
    /// releasing the blocks and destroying the window.
    /// </summary>
    public void CloseWindow(string _id)
    {
        if (_id == myID)
        {
            WorldSync.UniqWindowAction(myID, false);
            GUICanvasSoul.Instance.windowWithInputOpen = false;
            canvassoul.moveBlocker = false;
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        canvassoul.closeWindowEvent -= CloseWindow;
    }
}

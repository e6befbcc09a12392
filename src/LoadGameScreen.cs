/*
 * Builds and manages the load-game list for a single player tab and a multiplayer tab. Opening a
 * tab destroys the existing rows and creates one LoadGameSave row per matching save. It then makes
 * the first row current and selected. The current save drives the load and delete buttons, and
 * rows call SetCurrentSave and share the selection fields declared here. Deleting goes through a
 * modal window that calls back DeleteConfirmed or CloseDeleteWindow.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LoadGameScreen : MonoBehaviour
{
    /// <summary>
    /// The enum order matters: CloseDeleteWindow casts a tab to int for OpenTabClick, where
    /// SinglePlayer is 1 and Multiplayer is 2.
    /// </summary>
    public enum LoadGameTab { None, SinglePlayer, Multiplayer };
    List<LoadGameSave> saveListLines = new List<LoadGameSave>();

    public LoadGameTab currentLoadGameTab;

    [SerializeField]
    RectTransform saveListMask;
    [SerializeField]
    RectTransform saveListRect;

    [SerializeField]
    Text loadSPText;
    [SerializeField]
    Text loadMPText;

    [SerializeField]
    GameObject loadSPSelection;
    [SerializeField]
    GameObject loadMPSelection;

    [SerializeField]
    GameObject saveListLine;
    [HideInInspector]
    public LoadGameSave currentSave;
    public GameObject deleteWindowObject;
    [HideInInspector]
    public bool deleteWindowActive = false;
    GameObject curSaveDeleteWindow;

    public Button deleteButton;
    public Button loadButton;

    public Scrollbar myScrollbar;

    /// <summary>
    /// Cleared by a row on deselect and set again by the next row's OnSelect, so a row can tell at
    /// the frame's end whether focus moved to another row.
    /// </summary>
    public bool someSlotIsSelected = false;
    [HideInInspector]
    public Image activeSelectionBG;

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.F))
        {
            Debug.Log("save: " + currentSave.mySaveName);
        }
    }

    public void OpenSinglePlayer(bool _fromStartGame)
    {
        // The flag forces a rebuild even when the single player tab is already open; otherwise
        // reopening the active tab does nothing.
        if (currentLoadGameTab != LoadGameTab.SinglePlayer || _fromStartGame)
        {
            // Both buttons stay disabled until a slot of the rebuilt list becomes current.
            deleteButton.interactable = loadButton.interactable = false;
            loadSPSelection.SetActive(true);
            loadMPSelection.SetActive(false);

            currentLoadGameTab = LoadGameTab.SinglePlayer;
            SetToDefaults();

            List<Save> spSaves = Save.GetSaves().FindAll(x => !x.isMultiplayer);

            Debug.Log("Found " + spSaves.Count + " single player saves");

            // Reversed, so the last save GetSaves returns becomes the first row and therefore the
            // current one.
            foreach (Save s in spSaves.AsEnumerable().Reverse())
            {
                InstSave(s);
            }
            StartCoroutine(ScrollbarCheck());
        }
    }

    public void OpenMultiplayer()
    {
        // There is no flag here to force a rebuild of an already open multiplayer tab.
        if (currentLoadGameTab != LoadGameTab.Multiplayer)
        {
            deleteButton.interactable = loadButton.interactable = false;
            loadSPSelection.SetActive(false);
            loadMPSelection.SetActive(true);

            currentLoadGameTab = LoadGameTab.Multiplayer;
            SetToDefaults();

            List<Save> mpSaves = Save.GetSaves().FindAll(x => x.isMultiplayer);

            Debug.Log("Found " + mpSaves.Count + " multiplayer saves");

            foreach (Save s in mpSaves.AsEnumerable().Reverse())
            {
                InstSave(s);
            }
            StartCoroutine(ScrollbarCheck());
        }
    }

    private IEnumerator ScrollbarCheck()
    {
        // Waiting until the frame's end lets layout size the list rect before it is compared with
        // the mask; the scrollbar stays off when everything fits.
        yield return YieldContainer.EndOfFrame;
        Vector2 size_of_save_list = saveListRect.sizeDelta;
        if (size_of_save_list.y > saveListMask.sizeDelta.y)
        {
            myScrollbar.interactable = true;
        }
    }

    public void OpenTabClick(int _i)
    {
        // Play a sound
        BackgroundSound.instance.PlaySound("MouseClick");

        switch (_i)
        {
            // Ids 0 and 1 both open single player, so a None tab passed back from the delete
            // window also lands there.
            case 0:
            case 1:
                OpenSinglePlayer(false);
                break;
            case 2:
                OpenMultiplayer();
                break;
            default:
                Debug.LogError("LoadGameScreen - wrong tab ID");
                break;
        }
    }
    
    public void SetToDefaults()
    {
        foreach (var saveListLine in saveListLines)
        {
            Destroy(saveListLine.gameObject);
        }
        saveListLines.Clear();

        // The scrollbar stays disabled until ScrollbarCheck finds the list taller than its mask.
        myScrollbar.interactable = false;
        myScrollbar.value = 1;
    }

    void InstSave(Save save)
    {
        GameObject savSlot = Instantiate(saveListLine, saveListRect.anchoredPosition, Quaternion.identity) as GameObject;
        RectTransform savSlotRt = savSlot.GetComponent<RectTransform>();
        savSlotRt.SetParent(saveListRect);
        // SetParent keeps world scale by default, which changes local scale under a scaled canvas;
        // resetting it to one makes rows match the prefab.
        savSlotRt.localScale = Vector3.one;

        LoadGameSave curSave = savSlot.GetComponent<LoadGameSave>();
        curSave.SetSettings(this, save);
        saveListLines.Add(curSave);

        // Only the first row created becomes current and selected, which also enables the buttons.
        if (saveListLines.Count == 1)
        {
            SetCurrentSave(curSave);
            curSave.GetComponent<Selectable>().Select();
        }
    }

    public void SetCurrentSave(LoadGameSave _clickedSave)
    {
        currentSave = _clickedSave;
        deleteButton.interactable = loadButton.interactable = true;
    }

    public void DeleteButton()
    {
        // Play a sound
        BackgroundSound.instance.PlaySound("MouseClick");

        curSaveDeleteWindow = MainMenuCanvasSoul.Instance.InstModalWindow(deleteWindowObject);
        SaveDeleteWindow saveDeleteWindow = curSaveDeleteWindow.GetComponent<SaveDeleteWindow>();
        saveDeleteWindow.LoadGameScreen = this;
        saveDeleteWindow.Tab = currentLoadGameTab;
        // The main menu is marked unavailable while the modal is open; CloseDeleteWindow restores
        // it.
        MainMenuCanvasSoul.Instance.Available = false;

        deleteWindowActive = true;
    }

    public void DeleteConfirmed(LoadGameTab tabID)
    {
        // The index is kept before removal so focus goes to the row that takes the same place:
        // deleting row 0 of three selects the former row 1, and deleting row 2 of three clamps to
        // the new last row 1.
        int ind = saveListLines.IndexOf(currentSave);
        saveListLines.Remove(currentSave);
        currentSave.Delete();
        if (saveListLines.Count != 0)
        {
            if (ind >= saveListLines.Count)
            {
                ind = saveListLines.Count - 1;
            }
            SetCurrentSave(saveListLines[ind]);
            saveListLines[ind].GetComponent<Selectable>().Select();
        }
        else
        {
            deleteButton.interactable = loadButton.interactable = false;
        }

        CloseDeleteWindow(tabID);
    }

    public void CloseDeleteWindow(LoadGameTab tabID)
    {
        deleteWindowActive = false;
        Destroy(curSaveDeleteWindow);
        curSaveDeleteWindow = null;
        MainMenuCanvasSoul.Instance.Available = true;
        // Reopens the load screen and then the tab the window was opened from.
        MainMenuCanvasSoul.Instance.OpenLoadGame();
        OpenTabClick((int)tabID);
    }

    public void LoadButton()
    {
        // Play a sound
        BackgroundSound.instance.PlaySound("MouseClick");

        // Delegates, so unsupported saves get the same refusal sound and reselection as a double
        // click.
        currentSave.Loading();
    }
}

/*
 * Drives one row of the load-game list: the owning screen fills it from a save through
 * SetSettings, and the row reports selection and clicks back to that screen. Fields on the screen
 * coordinate the highlight, so only the latest selected row keeps its background. A double click
 * on a supported save loads it, and single clicks make it the screen's current save. Saves with an
 * unsupported version are drawn in red and refuse to load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class LoadGameSave : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerClickHandler
{
    LoadGameScreen lgScreen;

    [SerializeField]
    Text saveText;
    [SerializeField]
    Text versionText;
    [SerializeField]
    Text daysText;
    [SerializeField]
    Text characterText;
    [SerializeField]
    Image selectionBG;
    [SerializeField]
    Image clearedIcon;

    public string mySaveName;
    public string myDate;

    bool doubleClickWaiterOn = false;
    int clickCounter = 0;
    float clickTime = 0;
    public float doubleClickTime = .3f;
    /// <summary>
    /// Set in SetSettings for unsupported save versions; it blocks click counting and loading.
    /// </summary>
    bool isOld = false;

    public void SetSettings(LoadGameScreen _lgScreen, Save _save)
    {
        lgScreen = _lgScreen;

        mySaveName = _save.name;
        saveText.text = _save.Date;
        myDate = _save.Date;

        if (!_save.SupportedSaveVersion)
        {
            saveText.color = ColorSystem.GetInstance().GetColor("red");
            versionText.color = ColorSystem.GetInstance().GetColor("red");
            daysText.color = ColorSystem.GetInstance().GetColor("red");
            characterText.color = ColorSystem.GetInstance().GetColor("red");
            isOld = true;
        }
        
        versionText.text = (isOld) ? "MainMenu:LoadGame:Outdated".T() : "MainMenu:LoadGame:Supported".T();
        daysText.text = _save.daysCount.ToString();
        characterText.text = ("Character:" + _save.playerId).T();

        clearedIcon.enabled = _save.gameCompleted;
    }

    #region Events

    public void OnSelect(BaseEventData eventData)
    {
        // Turns off whichever row's background was shown last, so at most one highlight is visible
        // through the shared field.
        if (lgScreen.activeSelectionBG != null)
        {
            lgScreen.activeSelectionBG.enabled = false;
        }
        lgScreen.activeSelectionBG = selectionBG;
        selectionBG.enabled = true;

        lgScreen.someSlotIsSelected = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        lgScreen.someSlotIsSelected = false;
        // The check waits a frame: if another row's OnSelect sets the flag back to true in the
        // meantime, this row drops its highlight; if nothing else is selected the highlight stays.
        StartCoroutine(SlotSelectionCheck());
    }

    IEnumerator SlotSelectionCheck()
    {
        yield return YieldContainer.EndOfFrame;
        if (lgScreen.someSlotIsSelected)
        {
            selectionBG.enabled = false;
        }
    }

    #endregion

    #region Mouse controller
    public void OnPointerClick(PointerEventData eventData)
    {
        lgScreen.SetCurrentSave(this);
        // Unsupported saves still become current, so the delete button works on them, but their
        // clicks are not counted.
        if (!isOld)
        {
            clickCounter++;
            if (!doubleClickWaiterOn)
            {
                StartCoroutine(DoubleClickWaiter());
            }
        }
    }

    IEnumerator DoubleClickWaiter()
    {
        doubleClickWaiterOn = true;
        int curClickCount = clickCounter;
        // With the default 0.3 s, a first click starts this with curClickCount 1; a second click
        // 0.2 s later raises clickCounter to 2 and loads; with no second click the loop ends after
        // 0.3 s.
        while (clickTime < doubleClickTime)
        {
            clickTime += Time.deltaTime;
            if (clickCounter > curClickCount)
            {
                Loading();
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        // Reset so the next click opens a fresh window.
        clickCounter = 0;
        doubleClickWaiterOn = false;
        clickTime = 0;
        yield break;
    }
    #endregion

    public void Delete()
    {
        // Destroy takes effect at the frame's end, so the save removal below still runs.
        Destroy(gameObject);
        Save.Delete(mySaveName);
    }

    public void Loading()
    {
        if (!isOld)
        {
            // Play a sound
            BackgroundSound.instance.PlaySound("MouseClick");
            Save.Load(mySaveName);
            // The seed is copied from the save just loaded, before either start path runs.
            World.seed = Save.current.seed;
            if (!Save.current.isMultiplayer)
            {
                StartCoroutine(LoadLoading());
            }
            else
            {
                MainMenuCanvasSoul.Instance.OpenMultiplayerScreen("hostserver");
            }
        }
        else
        {
            // Play a sound
            BackgroundSound.instance.PlaySound("NoResources");
            // Reselecting keeps the refused slot highlighted.
            GetComponent<Selectable>().Select();
        }
    }

    private IEnumerator LoadLoading()
    {
        BackgroundSound.instance.StopAmbient("MainMenuTheme", true, 1);
        MainMenuCanvasSoul.Instance.StartSingleGame();
        yield break;
    }

}

/*
 * Runs the pause menu. Start wires the MenuLine Clicked events and OnDestroy removes them.
 * Continue and the quit confirmation's Yes are passed outward through the two events, while the
 * options window and the quit confirmation are kept so that opening one closes the other.
 * m_QuitMenuOpen tracks the confirmation; Back closes the options window first, otherwise the
 * confirmation. HideUIShowSaving and ShowUIHideSaving swap the buttons for the saving message.
 */
using System;
using UnityEngine;

public class PauseUI : MonoBehaviour
{
    [SerializeField]
    MenuLine m_ContinueButton;

    [SerializeField]
    MenuLine m_OptionsButton;

    [SerializeField]
    MenuLine m_QuitButton;

    [SerializeField]
    MenuLine m_QuitYesButton;

    [SerializeField]
    MenuLine m_QuitNoButton;

    [SerializeField]
    GameObject m_SavingMessage;

    [SerializeField]
    OptionsWindowHolder optionsWindowHolder;
    /// <summary>
    /// Each access converts the serialized holder to the window with an explicit cast.
    /// </summary>
    private OptionsWindow OptionsWindow {get { return (OptionsWindow)optionsWindowHolder; }}

    public float lineActiveX, line2Offset;

    /// <summary>
    /// Empty delegates let the events be invoked even with no subscribers.
    /// </summary>
    public event Action PressedContinue = delegate { };
    public event Action PressedSaveAndQuit = delegate { };

    bool m_QuitMenuOpen = false;

    void Start()
    {
        // When the current save blocks saving, the quit button shows the quit-without-save label
        // instead.
        bool NothingToLoseTest = (Save.current != null && Save.current.blockSave);

        m_QuitButton.GetComponent<SimpleLocalization>().locID = (!NothingToLoseTest ? "PauseMenu:Quit" : "PauseMenu:QuitWithoutSave");

        m_ContinueButton.Clicked += Continue;
        m_OptionsButton.Clicked += SwitchOptionsWindow;
        m_QuitButton.Clicked += SwitchQuitMenu;
        m_QuitYesButton.Clicked += SaveAndQuit;
        m_QuitNoButton.Clicked += CloseQuitMenu;

        //for open and close line animation
        OptionsWindow.Opened += m_OptionsButton.Open;
        OptionsWindow.Closed += m_OptionsButton.Close;

        EnableUI(true);
        // EnableUI(true) also activates the Yes and No buttons, so they are hidden again here to
        // match the closed confirmation.
        m_QuitYesButton.gameObject.SetActive(false);
        m_QuitNoButton.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        m_ContinueButton.Clicked -= Continue;
        m_OptionsButton.Clicked -= SwitchOptionsWindow;
        m_QuitButton.Clicked -= SwitchQuitMenu;
        m_QuitYesButton.Clicked -= SaveAndQuit;
        m_QuitNoButton.Clicked -= CloseQuitMenu;

        OptionsWindow.Opened -= m_OptionsButton.Open;
        OptionsWindow.Closed -= m_OptionsButton.Close;
    }

    public bool HasOpenWindows()
    {
        return OptionsWindow.IsOpen || m_QuitMenuOpen;
    }

    public void Back()
    {
        if (OptionsWindow.IsOpen)
        {
            OptionsWindow.Close();
        }
        else if (m_QuitMenuOpen)
        {
            CloseQuitMenu();
        }
    }

    void Continue()
    {
        PressedContinue();
    }

    void SwitchOptionsWindow()
    {
        if (OptionsWindow.IsOpen)
        {
            OptionsWindow.Close();
        }
        else
        {
            // Opening options first closes the quit confirmation, if it is open.
            CloseQuitMenu();
            OptionsWindow.Open();
        }
    }

    void SwitchQuitMenu()
    {
        m_QuitMenuOpen = !m_QuitMenuOpen;
        // Opening the confirmation closes the options window; Yes and No are then shown or hidden
        // to match the new state.
        if (m_QuitMenuOpen)
        {
            OptionsWindow.Close();
            m_QuitButton.Open();
        }
        else
        {
            m_QuitButton.Close();
        }
        m_QuitYesButton.gameObject.SetActive(m_QuitMenuOpen);
        m_QuitNoButton.gameObject.SetActive(m_QuitMenuOpen);
    }

    void CloseQuitMenu()
    {
        // The guard matters because SwitchQuitMenu toggles, and calling it while the menu is
        // closed would open it.
        if (m_QuitMenuOpen)
        {
            SwitchQuitMenu();
        }
    }

    void SaveAndQuit()
    {
        PressedSaveAndQuit();
    }

    public void HideUIShowSaving()
    {
        EnableUI(false);
    }

    public void ShowUIHideSaving()
    {
        EnableUI(true);
    }

    /// <summary>
    /// This shows or hides all five buttons at once, including Yes and No whatever m_QuitMenuOpen
    /// holds, and always gives the saving message the opposite state.
    /// </summary>
    void EnableUI(bool enable)
    {
        m_ContinueButton.gameObject.SetActive(enable);
        m_OptionsButton.gameObject.SetActive(enable);
        m_QuitButton.gameObject.SetActive(enable);
        m_QuitYesButton.gameObject.SetActive(enable);
        m_QuitNoButton.gameObject.SetActive(enable);
        m_SavingMessage.gameObject.SetActive(!enable);
    }
}

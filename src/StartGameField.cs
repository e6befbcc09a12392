/*
 * A main menu entry that greys itself out when blocked, or when it is Load Game and no saves
 * exist. It highlights on hover. On click it plays a sound and asks the parent MainMenuCanvasSoul
 * to open the matching screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Represents one of the options from start menu, to start a game mode, show settings, etc
/// </summary>
public class StartGameField : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public enum StartGameOption
    {
        SingleGame,
        Multiplayer,
        LoadGame,
        Personalization,

    }

    /// <summary>
    /// GameObject that is activated on mouse hover
    /// </summary>
    [SerializeField]
    private GameObject selectedObject = null;
    private Image selectedImage;

    /// <summary>
    /// Material with Grayscale shader applied
    /// </summary>
    [SerializeField]
    private Material grayscale = null;

    private MainMenuCanvasSoul canvassoul;
    /// <summary>
    /// Chooses both the enable check in Start and the action taken on click.
    /// </summary>
    public StartGameOption currentStartGameOption;

    /// <summary>
    /// Set only in Start; every pointer handler does nothing while this is false.
    /// </summary>
    bool clickable = false;

    /// <summary>
    /// Whether this option must stay gray all the time
    /// </summary>
    public bool forcedBlock = false;

    /// <summary>
    /// Read only to decide whether Load Game is clickable.
    /// </summary>
    List<Save> saves;

    private void Start()
    {
        // Requires a MainMenuCanvasSoul among the parents and an Image on selectedObject.
        canvassoul = GetComponentInParent<MainMenuCanvasSoul>();
        selectedImage = selectedObject.GetComponent<Image>();

        if (!forcedBlock)
        {
            clickable = true;
            switch (currentStartGameOption)
            {
                case StartGameOption.LoadGame:
                    saves = Save.GetSaves();
                    // Load Game stays disabled with an empty save list; the other modes are
                    // clickable unless forcedBlock is set.
                    if (saves.Count == 0) clickable = false;
                    break;
                case StartGameOption.Multiplayer:
                    break;
                case StartGameOption.Personalization:
                    break;
                case StartGameOption.SingleGame:
                    break;
            }
        }

        if (clickable)
        {
            selectedImage.color = Color.white;
            // The first Text among the children is the label: black when clickable, grey when not.
            GetComponentInChildren<Text>().color = Color.black;
        }
        else
        {
            selectedImage.color = Color.black;
            GetComponentInChildren<Text>().color = Color.grey;
            // The grayscale material goes on this object's own Image, not on the highlight.
            GetComponent<Image>().material = grayscale;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (clickable)
            selectedImage.color = ColorSystem.GetInstance().GetColor("orange");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (clickable)
            selectedImage.color = Color.white;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!clickable) return;
        BackgroundSound.instance.PlaySound("MouseClick", 0f);
        // Resets the hover highlight before the chosen screen opens.
        selectedImage.color = Color.white;
        switch (currentStartGameOption)
        {
            case StartGameOption.SingleGame:
                canvassoul.InstModeSelect();
                break;
            case StartGameOption.Multiplayer:
                canvassoul.OpenMultiplayerScreen(null);
                break;
            case StartGameOption.LoadGame:
                canvassoul.OpenLoadGame();
                break;
            case StartGameOption.Personalization:
                // Personalization only plays the click.
                break;
        }
    }
}

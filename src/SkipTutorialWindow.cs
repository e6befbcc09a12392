/*
 * A modal window that asks whether to skip the tutorial. Init must run first: it opens the window,
 * grants god mode, blocks movement under WindowID and hides the interface groups. Both buttons
 * close the window through the canvas, whose close event reaches Close, which undoes that state
 * and destroys the window; the buttons then either skip or start the tutorial.
 */
using UnityEngine;

public class SkipTutorialWindow : MonoBehaviour
{
    const string WindowID = "SkipTutorialWindow";

    GUICanvasSoul m_Canvas;

    public void SkipTutorial()
    {
        m_Canvas.CloseWindow(WindowID);
        TutorialHintSystem.Instance.SkipTutorial();
    }

    public void CloseSkipWindow()
    {
        m_Canvas.CloseWindow(WindowID);
        TutorialHintSystem.Instance.StartTutorial();
    }

    public void Init()
    {
        m_Canvas = GUICanvasSoul.Instance;
        m_Canvas.closeWindowEvent += Close;
        m_Canvas.OpenWindow(WindowID, 1);
        m_Canvas.windowWithInputOpen = true;
        Player.local.SetGodMode(true);
        Player.local.control.setCanMove(WindowID, false);
        GUICanvasSoul.Instance.GameInterface.ActivateCanvasGroups(false, GameInterfaceGroup.All);
    }

    /// <summary>
    /// The canvas broadcasts every window close, so only this window's id undoes the state and
    /// unsubscribes.
    /// </summary>
    void Close(string id)
    {
        if (id != WindowID)
            return;

        m_Canvas.closeWindowEvent -= Close;
        m_Canvas.windowWithInputOpen = false;
        Player.local.SetGodMode(false);
        Player.local.control.SetBlockAttackAndRotation(false);
        Player.local.control.setCanMove(WindowID, true);
        GUICanvasSoul.Instance.GameInterface.ActivateCanvasGroups(true, GameInterfaceGroup.All);
        Destroy(this.gameObject);
    }
}

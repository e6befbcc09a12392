/*
 * Completes the camera-rotation tutorial step when the player releases either rotate key while
 * play is not blocked, or when the hint is clicked, which also plays a click sound.
 */
using UnityEngine;

public class RotationTutorial : MonoBehaviour
{
    private GUICanvasSoul          canvassoul;
    private KeyBindManager          keymanager;
    //---------------
    void Awake()
    {
        canvassoul          = GUICanvasSoul.Instance;
        keymanager        = KeyBindManager.Instance;
    }
    // Update is called once per frame
    void Update()
    {
        if (!canvassoul) return;
        if (canvassoul.gameChatOpen) return;

        // A key release counts only when there is no pause, console, input window, move block or
        // text input, the controls tutorial is over and the player is alive.
        if (!GUICanvasSoul.IsPause && !canvassoul.consoleOpen && !canvassoul.windowWithInputOpen && !canvassoul.moveBlocker
            && canvassoul.controlsTutorialIsOver && !canvassoul.player.isDead && !canvassoul.textInput)
        {
            if (KeyBindManager.Instance.GetKeyUp(InputAction.RotateRight)
            || KeyBindManager.Instance.GetKeyUp(InputAction.RotateLeft))
            {
                TutorialHintSystem.Instance.RotateCameraStep.Complete();
            }
        }
    }

    public void Click()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        StopAllCoroutines();
        TutorialHintSystem.Instance.RotateCameraStep.Complete();
    }
}

/*
 * Completes the sprint tutorial step while the sprint key is held and no pause, console, input
 * window or move block is active; Complete is called on each such frame.
 */
using UnityEngine;

public class SprintTutorial : MonoBehaviour
{
    private GUICanvasSoul          m_Canvas;
    private KeyBindManager          m_KeyManager;
    //---------------
    void Awake()
    {
        m_Canvas          = GUICanvasSoul.Instance;
        m_KeyManager        = KeyBindManager.Instance;
    }
    // Update is called once per frame
    void Update()
    {
        if (!m_Canvas) return;
        if (m_Canvas.gameChatOpen) return;

        if (!GUICanvasSoul.IsPause && !m_Canvas.consoleOpen && !m_Canvas.windowWithInputOpen && !m_Canvas.moveBlocker)
        {
            if (m_KeyManager.GetKey(InputAction.Sprint))
                TutorialHintSystem.Instance.UseSprintStep.Complete();
        }
    }
}

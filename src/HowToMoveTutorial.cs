/*
 * Completes the how-to-move hint step the first time a movement binding is held while no chat,
 * console, pause, input window or move blocker is active.
 */
using UnityEngine;

public class HowToMoveTutorial : MonoBehaviour {
    private GUICanvasSoul m_Canvas;
    private KeyBindManager m_KeyManager;

    private void Awake()
    {
        m_Canvas = GUICanvasSoul.Instance;
        m_KeyManager = KeyBindManager.Instance;
    }

    private bool TutorialActive()
    {
        return m_Canvas != null && !m_Canvas.gameChatOpen &&
            !GUICanvasSoul.IsPause && !m_Canvas.consoleOpen && 
            !m_Canvas.windowWithInputOpen && !m_Canvas.moveBlocker;
    }

    private bool MovementKey()
    {
        return m_KeyManager.GetKey(InputAction.Up) || m_KeyManager.GetKey(InputAction.Down) ||
            m_KeyManager.GetKey(InputAction.Right) || m_KeyManager.GetKey(InputAction.Left);
    }

    private void Update()
    {
        if (TutorialActive() && MovementKey())
        {
            TutorialHintSystem.Instance.HowToMoveStep.Complete();
            // Disabling the component stops Update, so Complete is reached only once.
            enabled = false;
        }
    }

}

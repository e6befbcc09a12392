/*
 * Picture frame terminal: a permitted use shows m_Photo with title in a quest message window.
 */
using UnityEngine;

public class TerminalFrame : Terminal
{
    public Sprite m_Photo;

    public string title = string.Empty;    

    public override bool Use(Player sender)
    {
        if (CanBeUsedBy(sender))
        {
            GUICanvasSoul.Instance.InstQuestMessageWindow(null, m_Photo, false, this.title);
            return true;
        }
        return false;
    }
}

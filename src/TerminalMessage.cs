/*
 * Message terminal that shows the strings for its current state, either as a text window or as
 * text bubbles depending on m_Type. Use checks CanBeUsedBy and then calls the Activate method that
 * matches State directly, without calling the base Use. Each Activate method calls its base
 * version before showing m_Active, m_Broken, m_Error or m_NonActive. Only the Active activation
 * also performs every entry in behaviours, after the message.
 */
using UnityEngine;

public class TerminalMessage : Terminal
{
    public enum MessageType
    {
        Window,
        Bubble
    }

    [Header("this")]
    public UsableBehaviors[] behaviours;
    public MessageType m_Type;    

    protected override void ActivateActive()
    {
        base.ActivateActive();
        switch (this.m_Type)
        {
            case MessageType.Window:
                // Window mode shows only the first string, so the state's array needs at least one
                // entry or indexing throws. The same holds in the other three activations.
                this.TextWindow(this.m_Active[0], null);
                break;
            case MessageType.Bubble:
                this.TextBubbles(this.m_Active);
                break;
        }
                        
        // An empty behaviours array simply skips this step.
        foreach(UsableBehaviors behaviour in behaviours)
            behaviour.Perform();
    }

    public override void ActivateBroken()
    {
        base.ActivateBroken();
        switch (this.m_Type)
        {
            case MessageType.Window:
                this.TextWindow(this.m_Broken[0], null);
                break;
            case MessageType.Bubble:
                this.TextBubbles(this.m_Broken);
                break;
        }
    }

    public override void ActivateError()
    {
        base.ActivateError();
        switch (this.m_Type)
        {
            case MessageType.Window:
                this.TextWindow(this.m_Error[0], null);
                break;
            case MessageType.Bubble:
                this.TextBubbles(this.m_Error);
                break;
        }
    }

    public override void ActivateNonActive()
    {
        base.ActivateNonActive();
        switch (this.m_Type)
        {
            case MessageType.Window:
                this.TextWindow(this.m_NonActive[0], null);
                break;
            case MessageType.Bubble:
                this.TextBubbles(this.m_NonActive);
                break;
        }
    }

    public override bool Use(Player sender)
    {
        if (CanBeUsedBy(sender))
        {
            switch (this.State)
            {
                case TerminalState.Active:
                    this.ActivateActive();
                    break;
                case TerminalState.Broken:
                    this.ActivateBroken();
                    break;
                case TerminalState.Error:
                    this.ActivateError();
                    break;
                case TerminalState.NonActive:
                    this.ActivateNonActive();
                    break;
                default:
                    // Any State outside the four handled values shows nothing and returns false.
                    return false;
            }
            return true;
        }
        return false;
    }
}

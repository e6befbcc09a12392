/*
 * Binds one InputAction to a key. Setting Selected writes the key to KeyBindManager at once and
 * raises the change event. Load pulls the key back whenever the manager reports a mapping update,
 * until Dispose unsubscribes.
 */
using UnityEngine;

public class KeyOption : Option
{
    public readonly InputAction action;

    private KeyCode selected;

    public KeyOption(InputAction action) : base()
    {
        this.action = action;

        // The base constructor already ran Load before action was assigned; this call loads the
        // real action.
        Load();

        KeyBindManager.Instance.MappingUpdated += Load;
    }

    public override string Name
    {
        get
        {
            return KeyBindManager.Instance.ActionHint(action);
        }
    }

    public string SelectedName
    {
        get
        {
            return KeyBindManager.Instance.KeyHint(Selected);
        }
    }

    public KeyCode Selected
    {
        get
        {
            return selected;
        }

        set
        {
            if (selected == value)
            {
                return;
            }

            selected = value;

            KeyBindManager.Instance.SetKeyCode(action, value);

            UpdateValue();
        }
    }

    public override void Apply()
    {
        KeyBindManager.Instance.SetKeyCode(action, Selected);
    }

    public override void Decrease()
    {
        
    }

    public override void Increase()
    {
       
    }

    public override void Load()
    {
        // UseActive is never reloaded here, so it keeps whatever Selected already holds.
        if (action != InputAction.UseActive)
        {
            Selected = KeyBindManager.Instance.GetDefaultKeyCode(action);
        }
    }

    protected override void DoDispose()
    {
        KeyBindManager.Instance.MappingUpdated -= Load;
    }
}

using UnityEngine;

/// <summary>
/// Terminal that holds a dark matter cloud: NonActive lets it out, Active shuts it off. The state is
/// synced and saved like any terminal's, so a reload restores the cloud.
/// </summary>
public class Activator : Terminal
{
    [SerializeField, Header("Activator's fields")]
    private DarkMatter _darkMatter;

    protected override void ActivateActive()
    {
        base.ActivateActive();
        if (_darkMatter != null) _darkMatter.Activate(false);
    }

    public override void ActivateNonActive()
    {
        base.ActivateNonActive();
        if (_darkMatter != null) _darkMatter.Activate(true);
    }
}

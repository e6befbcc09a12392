/*
 * A three-step quality setting whose index is passed straight to QualitySettings as the quality
 * level, so list position n means the project's level n.
 */
using UnityEngine;

public class GraphicsQualityOption : MultichoiceOption
{
    protected override string[] Names
    {
        get
        {
            return new[] { "Options:Level:Low", "Options:Level:Medium", "Options:Level:High" };
        }
    }

    protected override bool Localize
    {
        get
        {
            return true;
        }
    }

    protected override string SaveKey
    {
        get
        {
            return "GraphicsQuality";
        }
    }

    public override string Name
    {
        get
        {
            return "Options:Video:GraphicQuality".T();
        }
    }

    public override void Apply()
    {
        base.Apply();
        QualitySettings.SetQualityLevel(SelectedIndex);
    }

    public override int GetNativeValue()
    {
        // Levels above 2 are wrapped by the base setter on load; for example, level 4 becomes
        // index 1 (Medium).
        return QualitySettings.GetQualityLevel();
    }
}

/*
 * An on/off video setting whose labels are translated. With nothing saved it starts at index 0
 * (Off), because GetNativeValue returns 0. Apply persists the choice through the base class.
 */
using UnityEngine;

public class AntiAliasingOption : MultichoiceOption
{
    public override string Name
    {
        get
        {
            return "Options:Video:AntiAliasing".T();
        }
    }

    protected override string[] Names
    {
        get
        {
            return new[] { "Simple:Off", "Simple:On" };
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
            return "AntiAliasing";
        }
    }

    public override int GetNativeValue()
    {
        return 0;
    }

    public override void Apply()
    {
        base.Apply();
    }
}

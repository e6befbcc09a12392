/*
 * A localized off/on video setting with its own save key; it always reports a native value of zero
 * and applies through the base class.
 */
using UnityEngine;

public class AmbientOcclusionOption : MultichoiceOption {
    public override string Name => "Options:Video:AmbientOcclusion".T();

    protected override string[] Names => new string[] { "Simple:Off", "Simple:On" };
    protected override bool Localize => true;

    protected override string SaveKey => "AmbientOcclusion";

    public override int GetNativeValue() {
        return 0;
    }

    public override void Apply() {
        base.Apply();
    }
}

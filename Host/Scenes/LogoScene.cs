// The first scene, as the host builds it: plain objects with the scripts the scene holds.
using UnityEngine;

namespace Host
{
    public static class LogoScene
    {
        public static void Build()
        {
            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<FirstStartScreenResolutionScript>();
            var warmer = new GameObject("ShaderWarmerUp");
            warmer.AddComponent<ShaderWarmerUp>();
        }
    }
}

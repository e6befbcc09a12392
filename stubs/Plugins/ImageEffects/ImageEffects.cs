// Stand-in for UnityStandardAssets.ImageEffects: camera effect components that hold their settings and render nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
        public float threshold = 0.25f;
        public float intensity = 0.75f;
        public float blurSize = 1.0f;
        public int blurIterations = 1;
    }

    public class GlobalFog : MonoBehaviour
    {
        public float startDistance = 0.0f;
    }

    public class BlurOptimized : MonoBehaviour
    {
    }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
    }
}

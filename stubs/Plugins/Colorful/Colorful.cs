// Stand-in for the Colorful camera effects: components that hold their settings and render nothing.
using UnityEngine;

namespace Colorful
{
    public class FastVignette : MonoBehaviour
    {
        public float Darkness = 35f;
        public Color Color = Color.black;
    }

    public class GaussianBlur : MonoBehaviour
    {
        public float Downscaling = 1f;
        public float Amount = 1f;
    }

    public class Grayscale : MonoBehaviour
    {
        public float RedLuminance = 0.299f;
        public float GreenLuminance = 0.587f;
        public float BlueLuminance = 0.114f;
        public float Amount = 1f;
    }

    public class DynamicLookup : MonoBehaviour
    {
        public Color Black = Color.black;
        public float Amount = 1f;
    }

    public class Vintage : MonoBehaviour
    {
        public enum InstragramFilter
        {
            None, F1977, Aden, Amaro, Brannan, Crema, Earlybird, Hefe, Hudson, Inkwell, Juno, Kelvin, Lark, LoFi,
            Ludwig, Mayfair, Nashville, Perpetua, Reyes, Rise, Sierra, Slumber, Sutro, Toaster, Valencia, Walden, Willow, XProII
        }
    }

    public class VintageFast : MonoBehaviour
    {
        public Vintage.InstragramFilter Filter = Vintage.InstragramFilter.None;
    }

    public class Noise : MonoBehaviour
    {
    }
}

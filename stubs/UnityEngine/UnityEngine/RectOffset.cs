// Stand-in for UnityEngine.RectOffset (only LayoutGroup.padding uses it).
namespace UnityEngine
{
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}

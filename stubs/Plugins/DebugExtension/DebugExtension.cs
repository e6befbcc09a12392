// Stand-in for DebugExtension (Asset Store "Debug Extension"): scene-view debug drawing, which draws nothing here.
using UnityEngine;

public static class DebugExtension
{
    public static void DrawText(string text, Vector3 position)
    {
    }

    public static void DebugPoint(Vector3 position, Color color, float scale = 1.0f, float duration = 0, bool depthTest = true)
    {
    }
}

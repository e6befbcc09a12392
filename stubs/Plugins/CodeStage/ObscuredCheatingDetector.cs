// Stand-in for CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector: values are never tampered with here, so it never fires.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public class ObscuredCheatingDetector
    {
        public static void StartDetection(Action callback)
        {
        }

        public static void StopDetection()
        {
        }
    }
}

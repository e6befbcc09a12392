using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts each test on a fresh engine, with its own save folder, and records what the game logs.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        protected readonly LogRecorder Log = new LogRecorder();

        protected GameTest()
        {
            Host.Boot.Init(DataPath);
            // A test on its own data leaves the colours and sounds loaded from there.
            ColorSystem.ShutDown();
            AudioSystem.ShutDown();
            UnityEngine.Random.InitState(1);
            Debug.unityLogger.logHandler = Log;
        }

        /// <summary>Points Resources at a folder of test data under tests/Data instead of Resources/.</summary>
        protected void UseResources(string testFolder)
        {
            EngineLoop.Init(Path.Combine(Host.Boot.RepoRoot, "tests", "Data", testFolder), DataPath);
            Debug.unityLogger.logHandler = Log;
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++) EngineLoop.Frame();
        }

        /// <summary>Confirms a nickname in the main menu's prompt, which holds the menu until then.</summary>
        public static void ConfirmNickname()
        {
            UnityEngine.EventSystems.EventSystem.HostSubmit("Tester");
            Frames(1);
        }

        public virtual void Dispose()
        {
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }

    public class LogRecorder : ILogHandler
    {
        public readonly List<(LogType type, string text)> Lines = new List<(LogType, string)>();

        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            Lines.Add((logType, args == null || args.Length == 0 ? format : string.Format(format, args)));
        }

        public void LogException(Exception exception, UnityEngine.Object context)
        {
            Lines.Add((LogType.Exception, exception.ToString()));
        }

        public bool Has(LogType type, string part) => Lines.Exists(l => l.type == type && l.text.Contains(part));
    }
}

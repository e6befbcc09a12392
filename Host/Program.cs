// The start: runs the frame loop and hands each line of standard input to the game as a key (pressed or held), the pointer, a click, a hover or typed text.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// Drives the engine frame by frame and applies at most one stdin line per frame.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed once at start and again for any unknown verb.
        /// </summary>
        const string Usage = "input: key <KeyCode> | hold <KeyCode> | release <KeyCode> | mouse <x> <y> | click <object name> [n] | hover <object name> [n] | type <text> | wait <frames> | quit";

        public static int Main(string[] args)
        {
            // A negative value means no frame limit: the loop runs until quit, or until input
            // ends.
            int maxFrames = -1;
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-host");
            for (int i = 0; i < args.Length; i++)
            {
                // A flag given as the last argument, with no value after it, is ignored. A
                // --frames value that is not a number makes int.Parse throw before anything
                // starts.
                if (args[i] == "--frames" && i + 1 < args.Length) maxFrames = int.Parse(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            }
            Console.WriteLine(Usage);

            // Lines are read on a separate thread, so a blocking ReadLine never stalls frames. The
            // thread is a background thread, so it does not keep the process alive.
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                // This marks the end of input, which lets IsCompleted end an unlimited run.
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            Boot.Start(data);
            int wait = 0;
            // With --frames set, the end of input does not stop the loop; it runs the full count.
            for (int frame = 0; maxFrames < 0 || frame < maxFrames; frame++)
            {
                // After "wait 3", the next three frames only count down, and the following line is
                // taken on the fourth frame.
                if (wait > 0) wait--;
                else if (lines.TryTake(out var line)) wait = Hand(line);
                else if (lines.IsCompleted && maxFrames < 0) break;
                // Quit stops before rendering another frame.
                if (wait < 0) break;
                EngineLoop.Frame();
                if (EngineLoop.QuitRequested) break;
                // Pacing applies only to unlimited runs. A bounded run goes as fast as it can. The
                // cast truncates, so 0.0166 s sleeps 16 ms.
                if (maxFrames < 0) Thread.Sleep((int)(EngineLoop.FrameDeltaTime * 1000));
            }
            return 0;
        }

        /// <summary>Hands one input line to the engine; returns the frames to wait, or -1 to quit.</summary>
        public static int Hand(string line)
        {
            // The verb is everything before the first space, and the trimmed remainder is its
            // argument. An empty line is a no-op.
            line = line.Trim();
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "key":
                case "hold":
                case "release":
                    // Parsing ignores case, and Enum.TryParse also accepts numeric strings.
                    if (!Enum.TryParse(rest, true, out KeyCode key)) Console.WriteLine("no such key: " + rest);
                    else if (verb == "key") EngineLoop.PressKey(key);
                    else EngineLoop.HoldKey(key, verb == "hold");
                    return 0;
                case "mouse":
                    string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // Invariant culture makes "1.5" parse the same under any locale.
                    if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                        && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) EngineLoop.MoveMouse(x, y);
                    else Console.WriteLine("mouse needs x and y: " + rest);
                    return 0;
                case "click":
                    if (!EventSystem.HostClick(rest)) Console.WriteLine("nothing to click named: " + rest);
                    return 0;
                case "hover":
                    if (!EventSystem.HostHover(rest)) Console.WriteLine("nothing to hover named: " + rest);
                    return 0;
                case "type":
                    if (!EventSystem.HostSubmit(rest)) Console.WriteLine("no input field is focused");
                    return 0;
                case "wait":
                    // A missing, non-numeric or non-positive count waits zero frames. Only "quit"
                    // returns -1.
                    return int.TryParse(rest, out int frames) && frames > 0 ? frames : 0;
                case "quit":
                    return -1;
                case "":
                    return 0;
                default:
                    Console.WriteLine(Usage);
                    return 0;
            }
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Starts the game from its first scene and reads commands between frames:
    /// wait SECONDS, press NAME, tap NAME, hold NAME SECONDS, drag NAME DX DY, type TEXT, pause,
    /// resume, show, quit.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Start();
            if (Console.IsInputRedirected) Run(Console.In);
            else RunInteractive();
            StandIn.Quit();
        }

        /// <summary>Registers what the scenes hold and loads the first scene.</summary>
        public static void Start()
        {
            Scenes.Register();
            SceneManager.LoadScene(SceneName.Logo);
            StandIn.Frame();
        }

        /// <summary>Runs the commands in order; returns at quit or at the end of the input.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
                if (!Execute(line)) return;
        }

        /// <summary>A person at the console: frames run in real time while no command is typed.</summary>
        static void RunInteractive()
        {
            var lines = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            while (!lines.IsCompleted)
            {
                if (lines.TryTake(out var line, 1000 / 60)) { if (!Execute(line)) return; }
                else StandIn.Frame();
            }
        }

        static void Say(string text) => Debug.Out.WriteLine("# " + text);

        public static bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait": StandIn.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "press": Say(StandIn.Press(arg)); StandIn.Frame(); break;
                case "tap": Touch(arg, 0f); break;
                case "hold":
                    var i = arg.LastIndexOf(' ');
                    Touch(arg.Substring(0, i), float.Parse(arg.Substring(i + 1), CultureInfo.InvariantCulture));
                    break;
                case "drag":
                    var d = arg.Split(' ');
                    Drag(string.Join(" ", d.Take(d.Length - 2)), float.Parse(d[d.Length - 2], CultureInfo.InvariantCulture), float.Parse(d[d.Length - 1], CultureInfo.InvariantCulture));
                    break;
                case "type": Say(StandIn.Type(arg)); break;
                case "pause": StandIn.Pause(true); StandIn.Frame(); break;
                case "resume": StandIn.Pause(false); StandIn.Frame(); break;
                case "show": foreach (var s in StandIn.Show()) Say(s); break;
                case "quit": return false;
                default: Say("unknown command: " + line); break;
            }
            return true;
        }

        /// <summary>A finger put on the object's screen point and moved by (dx, dy) over ten frames.</summary>
        static void Drag(string name, float dx, float dy)
        {
            var point = StandIn.ScreenPointOf(name);
            if (point == null) { Say("nothing active named " + name); return; }
            var step = new Vector2(dx, dy) / 10f;
            Input.Feed(point.Value, TouchPhase.Began);
            for (int i = 1; i <= 10; i++) Input.Feed(point.Value + step * i, TouchPhase.Moved);
            Input.Feed(point.Value + step * 10, TouchPhase.Ended);
            Say("drag " + name + " from " + point.Value + " by " + dx + "," + dy);
            while (Input.Pending) StandIn.Frame();
            StandIn.Frame();
        }

        /// <summary>A finger on the object's screen point: a tap, or a touch held for seconds.</summary>
        static void Touch(string name, float seconds)
        {
            var point = StandIn.ScreenPointOf(name);
            if (point == null) { Say("nothing active named " + name); return; }
            var held = Enumerable.Repeat((TouchPhase?)TouchPhase.Stationary, (int)Math.Round(seconds * 60));
            Input.Feed(point.Value, new TouchPhase?[] { TouchPhase.Began }.Concat(held).Append(TouchPhase.Ended).ToArray());
            Say("touch " + name + " at " + point.Value);
            while (Input.Pending) StandIn.Frame();
            StandIn.Frame();
        }
    }
}

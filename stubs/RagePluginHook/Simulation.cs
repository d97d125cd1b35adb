// Stand-in for the RAGE Plugin Hook SDK: the host's side of the stand-in (what the game engine and RPH drive).
// Not called by the plug-in: the host example (stubs/Host) uses it to run ticks, press keys and read the world.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Rage
{
    public static class Simulation
    {
        /// <summary>Game time that one tick advances, in ms.</summary>
        public const int TickMs = 100;
        public static TextWriter Output { get; set; } = Console.Out;
        public static long TickCount { get; private set; }

        /// <summary>One tagged output line, as the game would show it.</summary>
        public static void Show(string tag, string text) { lock (Output) Output.WriteLine($"[{tag}] {text}"); }

        /// <summary>Keys pressed for the next tick only.</summary>
        public static void PressKey(Keys key) => pending = pending.Concat(new[] { key }).ToArray();
        private static Keys[] pending = new Keys[0];

        /// <summary>One tick: time advances, moving tasks complete, then before() (the callout's Process), then every due fiber.</summary>
        public static void Tick(Action before)
        {
            TickCount++;
            Game.GameTime += TickMs;
            Game.SetKeysDown(pending);
            pending = new Keys[0];
            foreach (Ped p in World.Peds.ToList()) p.Tasks.CompleteMove();
            before?.Invoke();
            GameFiber.RunDue();
            Game.SetKeysDown(new Keys[0]);
        }

        /// <summary>Runs code as the hook runs plug-in code: in a fiber, at once, until it first sleeps or ends.</summary>
        public static GameFiber RunInFiber(ThreadStart code, string name) => GameFiber.RunNow(code, name);
    }
}

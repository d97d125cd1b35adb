// Stand-in for the RAGE Plugin Hook SDK: GameFiber. Cooperative, as in the real hook: fibers take turns and only one
// runs at a time. Each fiber is a thread that runs only while the scheduler (the host) hands it the turn. Game time
// is virtual: Sleep pauses the fiber until the host's ticks have advanced that much game time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Rage
{
    public sealed class GameFiber
    {
        private static readonly List<GameFiber> fibers = new List<GameFiber>();
        private static readonly SemaphoreSlim schedulerTurn = new SemaphoreSlim(0);
        private static int pass;
        [ThreadStatic] private static GameFiber current;

        private readonly SemaphoreSlim turn = new SemaphoreSlim(0);
        private readonly Thread thread;
        private readonly ThreadStart body;
        private bool started;
        private bool aborted;
        private uint wakeAt;
        private int lastPass;

        private GameFiber(ThreadStart body, string name)
        {
            this.body = body;
            Name = name ?? "fiber";
            wakeAt = Game.GameTime;
            thread = new Thread(Run) { IsBackground = true, Name = Name };
            lock (fibers) fibers.Add(this);
        }

        public string Name { get; }
        public bool IsAlive { get; private set; } = true;

        /// <summary>The fiber first runs on the host's next round of fibers, before the next Process tick.</summary>
        public static GameFiber StartNew(ThreadStart start) => new GameFiber(start, null);
        public static GameFiber StartNew(ThreadStart start, string name) => new GameFiber(start, name);

        /// <summary>Pauses the calling fiber for ms of game time; outside a fiber it returns at once.</summary>
        public static void Sleep(int ms)
        {
            GameFiber f = current;
            if (f == null) return;
            f.wakeAt = Game.GameTime + (uint)Math.Max(0, ms);
            f.Pause();
        }

        /// <summary>Pauses the calling fiber until the next tick.</summary>
        public static void Yield() => Sleep(0);

        /// <summary>Stops the fiber: it runs none of its code again. Called by another fiber, as here.</summary>
        public void Abort()
        {
            aborted = true;
            wakeAt = Game.GameTime;
        }

        private void Pause()
        {
            schedulerTurn.Release();
            turn.Wait();
            if (aborted) throw new FiberAbortedException();
        }

        private sealed class FiberAbortedException : Exception { }

        private void Run()
        {
            turn.Wait();
            current = this;
            try { if (!aborted) body(); }
            catch (FiberAbortedException) { }
            catch (ThreadAbortException) { /* the process is ending while the fiber waits */ }
            catch (Exception e) { Simulation.Show("exception", e.ToString()); }
            finally
            {
                IsAlive = false;
                schedulerTurn.Release();
            }
        }

        /// <summary>Hands the fiber the turn and waits until it sleeps, yields or ends.</summary>
        private void Resume()
        {
            lastPass = pass;
            if (!started) { started = true; thread.Start(); }
            turn.Release();
            schedulerTurn.Wait();
        }

        /// <summary>Host side: runs once each fiber that is due, including those started meanwhile.</summary>
        internal static void RunDue()
        {
            pass++;
            while (true)
            {
                GameFiber next;
                lock (fibers)
                {
                    fibers.RemoveAll(f => !f.IsAlive);
                    next = fibers.FirstOrDefault(f => f.lastPass != pass && f.wakeAt <= Game.GameTime);
                }
                if (next == null) return;
                next.Resume();
            }
        }

        /// <summary>Host side: starts a fiber and runs it at once until it first sleeps, yields or ends.</summary>
        internal static GameFiber RunNow(ThreadStart start, string name)
        {
            var f = new GameFiber(start, name);
            f.Resume();
            return f;
        }
    }
}

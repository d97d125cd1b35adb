using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace SelraNo.Tests
{
    /// <summary>The host example (stubs/Host) under Mono in a fresh game folder, driven by its commands as a user does.</summary>
    public sealed class HostSession : IDisposable
    {
        private readonly StringBuilder all = new StringBuilder();
        private Process process;
        private int sync;
        private bool onDuty;

        public HostSession(string ini = null)
        {
            Directory.CreateDirectory(Path.Combine(GameFolder, "Plugins", "LSPDFR"));
            if (ini != null) File.WriteAllText(IniPath, ini);
        }

        public string GameFolder { get; } = Path.Combine(Path.GetTempPath(), "selrano-" + Guid.NewGuid().ToString("N"));
        public string IniPath => Path.Combine(GameFolder, "Plugins", "LSPDFR", "SelraNo.ini");
        private string exception;

        /// <summary>What the host printed last (the tail of its output).</summary>
        public string Output => all.ToString();

        /// <summary>Starts the host (Initialize runs) and returns what it printed before the first command.</summary>
        public string Start()
        {
            string host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + host + "\"")
            {
                WorkingDirectory = GameFolder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            });
            return Send();
        }

        /// <summary>Sends the commands and returns what the host printed for them.</summary>
        public string Send(params string[] commands)
        {
            if (process == null) Start();
            string marker = "# sync " + ++sync;
            foreach (string c in commands) process.StandardInput.WriteLine(c);
            process.StandardInput.WriteLine(marker);
            process.StandardInput.Flush();
            var got = new StringBuilder();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && line != "> " + marker)
            {
                got.AppendLine(line);
                if (exception == null && line.StartsWith("[exception]")) exception = line;
            }
            all.Append(got);
            if (all.Length > 200000) all.Remove(0, all.Length - 20000);
            Assert.True(line != null, "the host stopped:\n" + Output);
            return got.ToString();
        }

        /// <summary>Numbers of the entities that a "world" listing shows with text matching the pattern.</summary>
        public int[] World(string pattern) =>
            Regex.Matches(Send("world"), @"^\[world\] #(\d+) (.*)$", RegexOptions.Multiline).Cast<Match>()
                .Where(m => Regex.IsMatch(m.Groups[2].Value, pattern)).Select(m => int.Parse(m.Groups[1].Value)).ToArray();

        /// <summary>Ticks until the text shows (or the limit is reached); returns all printed meanwhile.</summary>
        public string TickUntil(string text, int maxTicks = 600)
        {
            var got = new StringBuilder();
            for (int i = 0; i < maxTicks && !got.ToString().Contains(text); i += 10) got.Append(Send("tick 10"));
            if (!got.ToString().Contains(text))
            {
                string all = Output;
                throw new Xunit.Sdk.XunitException($"{text} did not show in {maxTicks} ticks; the host printed:\n" + all.Substring(Math.Max(0, all.Length - 6000)));
            }
            return got.ToString();
        }

        public void NoException() => Assert.True(exception == null, exception);

        /// <summary>Goes on duty (once) and starts the callout; ticks until it is accepted; checks it was displayed.</summary>
        public string Accept(string name)
        {
            if (!onDuty) Send("duty on");
            onDuty = true;
            string got = Send("start " + name);
            // A callout whose spot is too near the player is not displayed (as in LSPDFR): it is offered again.
            for (int i = 0; i < 50 && got.Contains($"[callout] {name} not displayed"); i++) got = Send("start " + name);
            if (!got.Contains($"[callout] {name} accepted")) got += TickUntil($"[callout] {name} accepted", 300);
            Assert.Contains($"[callout] {name} displayed", got);
            return got;
        }

        /// <summary>The single entity of the scene (not the player, the patrol car or a dismissed one) whose world
        /// line matches the pattern.</summary>
        public int One(string pattern)
        {
            int[] found = World("^(?!.* dismissed)(?=" + pattern.TrimStart('^') + ")").Where(n => n > 2).ToArray();
            Assert.True(found.Length == 1, $"{found.Length} entities match {pattern}:\n{Send("world")}");
            return found[0];
        }

        /// <summary>
        /// Plays the scene again and again (each start ends the last) until one play prints a line that matches the
        /// branch pattern; returns that play.
        /// </summary>
        public string PlayUntil(string branch, int tries, Func<string> play)
        {
            for (int i = 0; i < tries; i++)
            {
                string got = play();
                if (Regex.IsMatch(got, branch, RegexOptions.Multiline)) return got;
            }
            throw new Xunit.Sdk.XunitException($"no play of {tries} reached {branch}");
        }

        /// <summary>Numbers of the suspects of the running pursuits.</summary>
        public int[] PursuitSuspects() =>
            Regex.Matches(Send("world"), @"^\[world\] pursuit #\d+: suspects (.*)$", RegexOptions.Multiline).Cast<Match>()
                .SelectMany(m => Regex.Matches(m.Groups[1].Value, @"#(\d+)").Cast<Match>().Select(x => int.Parse(x.Groups[1].Value))).ToArray();

        /// <summary>Arrests every suspect of the running pursuits; returns what the next tick printed.</summary>
        public string ArrestSuspects()
        {
            int[] suspects = PursuitSuspects();
            Assert.NotEmpty(suspects);
            return Send(suspects.Select(n => "arrest " + n).Concat(new[] { "tick" }).ToArray());
        }

        /// <summary>
        /// Plays until a pursuit is made: the callout goes on while its suspects are free and ends, with the pursuit, once
        /// they are arrested.
        /// </summary>
        public void PursuitEndsTheCallout(string name, int tries, Func<string> play)
        {
            string got = PlayUntil(@"^\[pursuit\] #\d+ suspect", tries, play);
            Assert.DoesNotContain($"[callout] {name} ended", got.Substring(got.IndexOf("[pursuit]", StringComparison.Ordinal)));
            Assert.DoesNotContain($"[callout] {name} ended", Send("tick 5"));
            Assert.Contains($"[callout] {name} ended", ArrestSuspects());
            NoException();
        }

        /// <summary>Where the player stands now.</summary>
        public float[] PlayerPosition()
        {
            Match m = Regex.Match(Send("world"), @"^\[world\] #1 Ped \S+ at (\S+) (\S+) (\S+) ", RegexOptions.Multiline);
            return new[] { float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value) };
        }

        /// <summary>
        /// Goes to the ped (the single one matching the pattern): its help line shows; the action key starts the talk
        /// (a subtitle line). Returns the ped's number.
        /// </summary>
        public int TalkStarts(string pedPattern, string help = "[help] Press ~y~Y~w~ to interact with the subject.")
        {
            int ped = One(pedPattern);
            Assert.Contains(help, Send("goto ped " + ped, "tick"));
            Assert.Contains("[subtitle]", Send("key Y", "tick 3"));
            return ped;
        }

        /// <summary>
        /// Replays the callout until the subject (the single ped matching the pattern) waits to be spoken to (its help
        /// line shows); then the action key starts the talk (a subtitle line). Returns the subject's number.
        /// </summary>
        public int TalkWhenTheSubjectWaits(string name, string pedPattern, string help = "[help] Press ~y~Y~w~ to interact with the subject.")
        {
            int subject = 0;
            PlayUntil("^" + Regex.Escape(help), 200, () =>
            {
                Accept(name);
                subject = One(pedPattern);
                return Send("goto ped " + subject, "tick");
            });
            Assert.Contains("[subtitle]", Send("key Y", "tick 3"));
            return subject;
        }

        /// <summary>
        /// One play: accepts the callout, goes to the subject (the single ped matching the pattern), talks to it when it
        /// waits to be spoken to, then lets the scene run on. Returns all printed.
        /// </summary>
        public string PlayTalkingIfAsked(string name, string pedPattern)
        {
            Accept(name);
            int subject = One(pedPattern);
            string got = Send("goto ped " + subject, "tick");
            return got.Contains("to interact") ? got + TalkTo(subject) + Send("tick 200") : got + Send("tick 200");
        }

        /// <summary>A fresh session: accepts the callout, sends the commands, then the End key clears the scene.</summary>
        public static void EndKeyClearsTheScene(string name, params string[] commands)
        {
            using (var s = new HostSession())
            {
                s.Accept(name);
                if (commands.Length > 0) s.Send(commands);
                s.EndsCleanly(name);
            }
        }

        /// <summary>Standing by the ped, presses the action key and ticks until the talk ends with the text.</summary>
        public string TalkTo(int ped, string end = "[help] This subject has nothing else to say.")
        {
            string got = Send("goto ped " + ped, "key Y", "tick");
            return got.Contains(end) ? got : got + TickUntil(end);
        }

        /// <summary>
        /// Presses the End key: the callout ends, none of the scene's entities stays persistent and no blip is left.
        /// </summary>
        public void EndsCleanly(string name)
        {
            Assert.Contains($"[callout] {name} ended", Send("key End", "tick"));
            Cleared();
        }

        /// <summary>None of the scene's entities stays persistent and no blip is left.</summary>
        public void Cleared()
        {
            string world = Send("world");
            foreach (Match m in Regex.Matches(world, @"^\[world\] #(\d+) .*$", RegexOptions.Multiline))
                if (int.Parse(m.Groups[1].Value) > 2) Assert.DoesNotContain(" persistent", m.Value);
            Assert.DoesNotContain("blip", world);
            NoException();
        }

        /// <summary>Quits the host (Finally runs) and returns what it printed.</summary>
        public string Quit()
        {
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            string rest = process.StandardOutput.ReadToEnd();
            all.Append(rest);
            process.WaitForExit();
            return rest;
        }

        public void Dispose()
        {
            if (process != null && !process.HasExited) { try { process.Kill(); } catch (InvalidOperationException) { } }
            try { Directory.Delete(GameFolder, true); } catch (IOException) { }
        }
    }
}

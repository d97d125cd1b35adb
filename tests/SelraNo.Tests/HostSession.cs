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

        public HostSession(string ini = null)
        {
            Directory.CreateDirectory(Path.Combine(GameFolder, "Plugins", "LSPDFR"));
            if (ini != null) File.WriteAllText(IniPath, ini);
        }

        public string GameFolder { get; } = Path.Combine(Path.GetTempPath(), "selrano-" + Guid.NewGuid().ToString("N"));
        public string IniPath => Path.Combine(GameFolder, "Plugins", "LSPDFR", "SelraNo.ini");
        /// <summary>All the host printed so far.</summary>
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
            while ((line = process.StandardOutput.ReadLine()) != null && line != "> " + marker) got.AppendLine(line);
            all.Append(got);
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
            Assert.Contains(text, got.ToString());
            return got.ToString();
        }

        public void NoException() => Assert.DoesNotContain("[exception]", Output);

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

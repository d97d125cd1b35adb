/*
 * Exercises the plug-in's start, duty, settings and plug-in lookup through a scripted host session
 * and through direct calls to Main. Each session test sends text commands, gets the host's output
 * back as a string, and matches it for log, notification and callout lines. The settings file
 * appears only after Start, and callouts are started only after duty on, so the tests keep that
 * order. The lookup test skips the session and calls Main's static lookups against the host's
 * plug-in list.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LSPD_First_Response.Mod.API;
using Xunit;

namespace SelraNo.Tests
{
    /// <summary>The plug-in's own jobs: start, duty, settings, plug-in lookup, one callout played through.</summary>
    public class PluginTests
    {
        /// <summary>
        /// Takes the word after "[callouts] " at the start of each line, so "[callouts]
        /// VehicleInCanal Medium" yields "VehicleInCanal". Multiline lets ^ match at each line
        /// start, so the tag in the middle of a line is not counted.
        /// </summary>
        private static string[] Registered(string output) =>
            Regex.Matches(output, @"^\[callouts\] (\w+) ", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void StartLogsChecksForUpdateAndCreatesTheSettingsFile()
        {
            using (var s = new HostSession())
            {
                // The file must be absent here, so the later existence check proves that Start
                // wrote it.
                Assert.False(File.Exists(s.IniPath));
                string start = s.Start();
                Assert.Contains("[log] Plugin SelraNo 1.0.0.0 by SampleAuthor has been initialised.", start);
                // The update check is expected to fail and to be reported twice, as a notification
                // and as a console warning, while start-up still completes.
                Assert.Contains("[notification] ~w~Obronix Warning | ~r~Failed to check for an update |", start);
                Assert.Contains("[console] [WARNING]: Failed to check for an update for SelraNo.", start);
                Assert.True(File.Exists(s.IniPath));
                Assert.Contains("[log] Selrano has been cleaned up.", s.Quit());
            }
        }

        [Fact]
        public void GoingOnDutyRegistersTheCalloutsWhoseFlagIsOn()
        {
            // StolenBike's upper-case TRUE must still count as on, and BarFight's false must keep
            // it unregistered.
            using (var s = new HostSession("[Callouts]\nBarFight = false\nStolenBike = TRUE\n"))
            {
                // Off duty the listing is empty, so registration happens only on going on duty.
                Assert.Empty(Registered(s.Send("duty off", "callouts")));
                string on = s.Send("duty on", "callouts");
                Assert.Contains("[notification] SelraNo | ~y~v3.0.0 ~o~SampleDev | ~w~has been loaded.", on);
                string[] names = Registered(on);
                // 53 names are expected with BarFight off, so adding or removing a callout, or
                // changing its default flag, changes this count.
                Assert.Equal(53, names.Length);
                Assert.DoesNotContain("BarFight", names);
                Assert.Contains("StolenBike", names);
                Assert.Contains("HighSpeedChase", names);
                Assert.Contains("ShotSpotter", names);
            }
        }

        [Fact]
        public void SettingsReplaceTheModelListsAndTheKeys()
        {
            // Both model lists hold one real model and one invalid name, and EndCall is bound to
            // F10.
            string ini = "[Settings]\nCityPoliceVehicle = police2, not-a-model!\nCountyPoliceVehicle = police2, not-a-model!\n[Keys]\nEndCall = F10\n";
            using (var s = new HostSession(ini))
            {
                s.Send("duty on");
                Assert.Contains("[callout] MutualAidChase accepted", s.Send("start MutualAidChase"));
                string world = s.Send("world");
                Assert.Contains(" Vehicle police2 ", world);
                // The invalid model name must never reach the world, and exactly one vehicle of
                // model police may remain listed.
                Assert.DoesNotContain("not-a-model!", world);
                Assert.Single(Regex.Matches(world, " Vehicle police ").Cast<Match>());
                // With EndCall on F10, pressing End must not end the callout; only F10 does.
                Assert.DoesNotContain("ended", s.Send("key End", "tick"));
                Assert.Contains("[callout] MutualAidChase ended", s.Send("key F10", "tick"));
                s.NoException();
            }
        }

        [Fact]
        public void PluginLookupMatchesTheNameIgnoringCaseAndTheMinimumVersion()
        {
            var selrano = typeof(Main).Assembly;
            LSPDFRHost.UserPlugins.Add(selrano);
            // Matching ignores case but needs the whole name, so the prefix "Selran" below is not
            // found.
            Assert.True(Main.IsLSPDFRPluginRunning("SELRANO"));
            Assert.True(Main.IsLSPDFRPluginRunning("selrano", new Version(1, 0)));
            Assert.False(Main.IsLSPDFRPluginRunning("selrano", new Version(1, 0, 0, 1)));
            Assert.False(Main.IsLSPDFRPluginRunning("Selran"));
            // The resolver returns the plug-in assembly for its full display name and null for any
            // other name.
            Assert.Same(selrano, Main.LSPDFRResolveEventHandler(null, new ResolveEventArgs("SelraNo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")));
            Assert.Null(Main.LSPDFRResolveEventHandler(null, new ResolveEventArgs("Other, Version=1.0.0.0")));
        }

        [Fact]
        public void HighSpeedChaseEndsWhenItsSuspectIsArrested()
        {
            using (var s = new HostSession())
            {
                s.Send("duty on");
                string start = s.Send("start HighSpeedChase");
                Assert.Contains("[callout] HighSpeedChase displayed: Pursuit", start);
                Assert.Contains("[callout] HighSpeedChase accepted", start);
                // Single needs exactly one ped seated in a vehicle whose blip has a route; that
                // ped is the chase suspect.
                int suspect = s.World(@"^Ped .* in #\d+ blip .* route").Single();
                Assert.Contains("[pursuit] #1 suspect #" + suspect, s.Send("goto callout", "tick"));
                Assert.DoesNotContain("ended", s.Send("tick 5"));
                Assert.Contains("[callout] HighSpeedChase ended", s.Send("arrest " + suspect, "tick"));
                // After the arrest the suspect is dismissed and no blip is left in the world.
                Assert.Contains(suspect, s.World("dismissed"));
                Assert.Empty(s.World("blip"));
                s.NoException();
            }
        }
    }
}

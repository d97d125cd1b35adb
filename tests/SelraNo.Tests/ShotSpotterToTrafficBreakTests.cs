/*
 * Plays each callout from SuspiciousVehicle to TrafficBreak through a host session: accept it,
 * move the player with goto commands, advance time with ticks, press keys, then match the returned
 * output and the world listing with regular expressions. Where a callout picks its scene at
 * random, PlayUntil reruns its setup delegate until the output shows the wanted scene, so an id
 * captured inside the delegate refers to the run that matched. ShotSpotter and StreetFight run the
 * same scenes through the static helpers in ShotSpotterTests. End and pursuit checks go through
 * HostSession's EndsCleanly, PursuitEndsTheCallout and EndKeyClearsTheScene.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SelraNo.Tests
{
    public class SuspiciousVehicleTests
    {
        [Fact]
        public void AfterTheTalkTheDriverReacts()
        {
            using (var s = new HostSession())
            {
                // Assigned inside the delegate, so after PlayUntil it holds the driver from the
                // matching run.
                int driver = 0;
                // calloutType 2 (half the draws) has the driver talk on the action key.
                s.PlayUntil(@"^\[help\] Press ~y~Y~w~ to interact", 60, () =>
                {
                    s.Accept("SuspiciousVehicle");
                    driver = s.One(@"^Ped .* in #\d+");
                    return s.Send("goto callout", "tick");
                });
                s.TalkTo(driver);
                // Within 50 ticks of the talk the driver's task line must report clear.
                Assert.Contains($"[task] #{driver} clear", s.Send("tick 50"));
                s.NoException();
            }
        }
    }

    public class SuspectWarrantTests
    {
        [Fact]
        public void SearchAreaIsRefreshedWhileThePlayerIsFar()
        {
            using (var s = new HostSession())
            {
                s.Accept("SuspectWarrant");
                // The three notices must come in this order: the approach notice, then a
                // search-area refresh within 450 ticks while the player has not moved, then the
                // spotted notice.
                s.TickUntil("~y~Suspect with Warrant~w~ | Approach with", 100);
                s.TickUntil("[help] Search area has been updated.", 450);
                s.TickUntil("~y~Suspect with Warrant~w~ | Suspect with warrant spotted in area.", 100);
                s.NoException();
            }
        }
    }

    public class ShotSpotterTests
    {
        /// <summary>Shared by ShotSpotter and StreetFight, one scene: the suspects are searched for, then the End key clears it.</summary>
        internal static void SuspectsAreSearchedFor(string name)
        {
            using (var s = new HostSession())
            {
                s.Accept(name);
                // At least one persistent ped must exist right after acceptance, before the player
                // arrives.
                Assert.NotEmpty(s.World(@"^Ped .* persistent"));
                Assert.Contains("[help] Search for the suspects.", s.Send("goto callout", "tick"));
                s.EndsCleanly(name);
            }
        }

        /// <summary>Shared by ShotSpotter and StreetFight: suspects who wander before they turn on the officer turn on
        /// no one once the End key has ended the callout.</summary>
        internal static void WanderingSuspectsDoNothingOnceEnded(string name)
        {
            using (var s = new HostSession())
            {
                // Because [\s\S]* crosses line breaks, the pattern needs three wander task lines
                // anywhere in the output, not on consecutive lines.
                s.PlayUntil(@"(\[task\] #\d+ wander[\s\S]*){3}", 100, () => { s.Accept(name); return s.Send("goto callout", "tick"); });
                s.EndsCleanly(name);
                // No task output may appear in the 460 ticks after the end, so ending has to stop
                // the suspects' later turn on the officer.
                Assert.DoesNotContain("[task]", s.Send("tick 460"));
            }
        }

        [Fact]
        public void SuspectsAreSearchedForAndTheEndKeyClearsTheScene() => SuspectsAreSearchedFor("ShotSpotter");

        [Fact]
        public void WanderingSuspectsDoNothingOnceTheCalloutHasEnded() => WanderingSuspectsDoNothingOnceEnded("ShotSpotter");
    }

    public class SilentAlarmTests
    {
        [Fact]
        public void AreaIsSearchedAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("SilentAlarm");
                Assert.NotEmpty(s.World(@"^Ped .* persistent"));
                Assert.Contains("[help] Search the area and investigate to see what may have tripped the silent alarm.", s.Send("goto callout", "tick"));
                s.EndsCleanly("SilentAlarm");
            }
        }

        [Fact]
        public void SuspectsThatFleeAreChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("SilentAlarm", 500, () => { s.Accept("SilentAlarm"); return s.Send("goto callout", "tick 100"); });
        }
    }

    public class SolicitationTests
    {
        [Fact]
        public void SubjectReactsToTheActionKeyAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                int subject = 0;
                s.PlayUntil(@"^\[help\] Press ~y~Y~w~ to interact with the subject\.", 200, () =>
                {
                    s.Accept("Solicitation");
                    // The blip may have any colour as long as it has a route; that is how the
                    // subject is picked out.
                    subject = s.One(@"^Ped .*blip #\d+ \w+ route");
                    return s.Send("goto ped " + subject, "tick");
                });
                // The key starts the subject's reaction, which takes the route off the subject's blip.
                Assert.Contains("route", s.Send("world"));
                s.Send("key Y", "tick 3");
                Assert.DoesNotContain("route", s.Send("world"));
                s.EndsCleanly("Solicitation");
            }
        }

        [Fact]
        public void SubjectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("Solicitation", 1000, () =>
                {
                    s.Accept("Solicitation");
                    int subject = s.One(@"^Ped .*blip #\d+ \w+ route");
                    string got = s.Send("goto ped " + subject, "tick");
                    // The two outputs are joined so the delegate returns everything from the
                    // approach through the 200 ticks after the key press.
                    return got + s.Send("key Y", "tick 200");
                });
        }
    }

    public class StolenBikeTests
    {
        [Fact]
        public void BikeIsLocatedAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("StolenBike");
                // The thief is the persistent ped seated in a vehicle, and reaching that ped
                // triggers the located message.
                int thief = s.One(@"^Ped .* persistent in #\d+");
                Assert.Contains("[help] Stolen bike located, stop and aprehend the suspect.", s.Send("goto ped " + thief, "tick"));
                s.EndsCleanly("StolenBike");
            }
        }

        [Fact]
        public void ThiefThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("StolenBike", 500, () => { s.Accept("StolenBike"); return s.Send("goto ped " + s.One(@"^Ped .* persistent in #\d+"), "tick 3"); });
        }
    }

    public class StolenMoneyTruckTests
    {
        [Fact]
        public void PursuitEndsWhenTheRobbersAreArrested()
        {
            using (var s = new HostSession())
            {
                s.Accept("StolenMoneyTruck");
                // The truck must already be listed as a persistent stockade before the chase is
                // played.
                s.One(@"^Vehicle stockade .* persistent");
                // Process waits 8 s after starting the chase before it checks the pursuit again.
                s.PursuitEndsTheCallout("StolenMoneyTruck", 1, () => s.Send("goto callout", "tick 90"));
                // The three passengers are sent into combat once, not again on every tick.
                Assert.Equal(3, Regex.Matches(s.Output, @"\[task\] #\d+ fight #1").Count);
            }
        }

        [Fact]
        public void EndKeyClearsTheScene() => HostSession.EndKeyClearsTheScene("StolenMoneyTruck");
    }

    public class StreetFightTests
    {
        [Fact]
        public void SuspectsAreSearchedForAndTheEndKeyClearsTheScene() => ShotSpotterTests.SuspectsAreSearchedFor("StreetFight");

        [Fact]
        public void WanderingSuspectsDoNothingOnceTheCalloutHasEnded() => ShotSpotterTests.WanderingSuspectsDoNothingOnceEnded("StreetFight");
    }

    public class TestingTests
    {
        [Fact]
        public void SceneIsMadeAndTheEndKeyClearsIt()
        {
            using (var s = new HostSession())
            {
                s.Accept("Testing");
                // The listing must hold exactly four persistent peds, since 4 - 1 = 3.
                Assert.Equal(3, s.World(@"^Ped .* persistent").Length - 1);
                Assert.Equal(2, s.World(@"^Vehicle .* persistent .*blip").Length);
                s.Send("goto callout", "tick");
                s.EndsCleanly("Testing");
            }
        }

        [Fact]
        public void SuspectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("Testing", 1000, () => { s.Accept("Testing"); return s.Send("goto ped " + s.One(@"^Ped .* blip #\d+ Red"), "tick 2"); });
        }
    }

    public class TrafficAccidentTests
    {
        [Fact]
        public void DriverTalksOnTheActionKeyAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                int driver = 0;
                s.PlayUntil(@"^\[help\] Press ~y~Y ~w~to interact with the subject\.", 200, () =>
                {
                    s.Accept("TrafficAccident");
                    // Taking the first id above 2 skips entities 1 and 2 and keeps the first later
                    // persistent ped with a yellow blip.
                    driver = s.World(@"^Ped .* persistent .*blip #\d+ Yellow").First(n => n > 2);
                    return s.Send("goto ped " + driver, "tick");
                });
                // Pressing Y beside the driver must produce a subtitle within 3 ticks.
                Assert.Contains("[subtitle]", s.Send("key Y", "tick 3"));
                s.EndsCleanly("TrafficAccident");
            }
        }
    }

    public class TrafficBreakTests
    {
        [Fact]
        public void ThreePassesEndTheCalloutByItself()
        {
            using (var s = new HostSession())
            {
                s.Accept("TrafficBreak");
                // Ids 1 and 2 are skipped, so the hazard is the first persistent vehicle listed
                // after them.
                int hazard = s.World(@"^Vehicle .* persistent").First(n => n > 2);
                string passes = "";
                // Each pass goes to the callout, ticks, moves to the hazard vehicle and ticks
                // twice. The output of all three passes is gathered into one string, so each
                // message may appear in any pass.
                for (int i = 0; i < 3; i++) passes += s.Send("goto callout", "tick", "goto vehicle " + hazard, "tick 2");
                Assert.Contains("Slow down traffic for the hazard ahead.", passes);
                Assert.Contains("Hazard has been removed, return to patrol.", passes);
                Assert.Contains("[callout] TrafficBreak ended", passes);
                // A callout that ends by itself must still leave the world cleared.
                s.Cleared();
            }
        }

        [Fact]
        public void EndKeyClearsTheScene() => HostSession.EndKeyClearsTheScene("TrafficBreak");
    }
}

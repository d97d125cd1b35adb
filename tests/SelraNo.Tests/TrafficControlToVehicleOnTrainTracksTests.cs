/*
 * Plays UnknownTrouble, VehicleInCanal and the callouts from TrafficControl to
 * VehicleOnTrainTracks through a host session: accept, move with goto, tick, press keys, then
 * match the output and the world listing. Scenes picked at random are pinned down with PlayUntil,
 * and chases are checked through HostSession.PursuitEndsTheCallout. TrailerChase and
 * TrailerChaseSmall share one static helper, and VehicleBOLO reuses the FlockHitTests helpers, so
 * changing a helper changes the tests of several callouts.
 */
using System.Linq;
using Xunit;

namespace SelraNo.Tests
{
    public class UnknownTroubleTests
    {
        [Fact]
        public void HoldUpBecomesAChaseThatEndsTheCalloutWhenArrested()
        {
            using (var s = new HostSession())
            {
                // Layout 3, scene 1: two armed peds hold up a third, then flee 16 s later.
                string play = s.PlayUntil(@"aim at #(\d+)\n\[task\] #\d+ aim at #\1\n\[task\] #\1 hands up", 1000, () =>
                {
                    s.Accept("UnknownTrouble");
                    return s.Send("goto callout", "tick 200");
                });
                // The chase must have started in the played output but not ended there; only
                // arresting the suspects ends the callout.
                Assert.Contains("[pursuit]", play);
                Assert.DoesNotContain("[callout] UnknownTrouble ended", play);
                Assert.Contains("[callout] UnknownTrouble ended", s.ArrestSuspects());
                s.NoException();
            }
        }

        [Fact]
        public void SceneIsFoundAndTheEndKeyClearsIt()
        {
            using (var s = new HostSession())
            {
                string accept = s.Accept("UnknownTrouble");
                Assert.Contains("[help] Head to the location and patrol the area to investigate the 911 call.", accept);
                Assert.NotEmpty(s.World(@"^Ped .* persistent"));
                Assert.Contains("Patrol the area to find out if anything illegal has occured.", s.Send("goto callout", "tick"));
                s.EndsCleanly("UnknownTrouble");
            }
        }
    }

    public class VehicleInCanalTests
    {
        [Fact]
        public void IsRegisteredAndStarts()
        {
            using (var s = new HostSession())
            {
                // Going on duty must list VehicleInCanal with Medium after its name.
                Assert.Contains("[callouts] VehicleInCanal Medium", s.Send("duty on", "callouts"));
                s.Accept("VehicleInCanal");
                Assert.Contains("[help] Vehicle located. Render aid and assist in cleaning the scene.", s.Send("goto callout", "tick"));
                s.EndsCleanly("VehicleInCanal");
            }
        }

        [Fact]
        public void DriverThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("VehicleInCanal", 1000, () => { s.Accept("VehicleInCanal"); return s.Send("goto callout", "tick 5"); });
        }
    }

    public class TrafficControlTests
    {
        [Fact]
        public void TimerRunsOutAndTheCalloutEndsByItself()
        {
            using (var s = new HostSession())
            {
                s.Accept("TrafficControl");
                // The ped that s.One picks out sits in a vehicle and carries a route blip.
                s.One(@"^Ped .* persistent in #\d+ .*blip #\d+ \w+ route");
                s.Send("goto callout");
                // The stuck-vehicle hint must show within 20 ticks of reaching the callout.
                s.TickUntil("[help] You can delete the vehicles that get stuck by pressing ~y~Y ~w~while standing near them.", 20);
                // The countdown must outlast these 500 ticks and then end by itself within the
                // next 800, showing the completion message.
                Assert.DoesNotContain("ended", s.Send("tick 500"));
                string done = s.TickUntil("[callout] TrafficControl ended", 800);
                Assert.Contains("Traffic control complete, return to patrol.", done);
                s.Cleared();
            }
        }

        [Fact]
        public void TowTruckDriverWalksToTheFlatbed()
        {
            using (var s = new HostSession())
            {
                // Setup is rerun until the world listing includes a persistent flatbed.
                s.PlayUntil(@"Vehicle flatbed .*persistent", 200, () => { s.Accept("TrafficControl"); return s.Send("world"); });
                int driver = s.One(@"^Ped s_m_y_construct_01 .* in #\d+");
                int flatbed = s.One(@"^Vehicle flatbed");
                Assert.Contains($"[task] #{driver} go to", s.Send("goto callout", "tick 5"));
                s.Send("goto vehicle " + flatbed);
                // The distance pattern accepts values from 0.0 to 4.9 m, so after the move the
                // driver must be listed under 5 m away.
                Assert.Contains(driver, s.World(@"^Ped .*\([0-4]\.\d m\)"));
            }
        }

        [Fact]
        public void EndKeyDuringTheCountdownClearsTheSceneAndNothingFollows()
        {
            using (var s = new HostSession())
            {
                s.Accept("TrafficControl");
                s.Send("goto callout");
                s.TickUntil("[help] You can delete the vehicles that get stuck", 20);
                s.EndsCleanly("TrafficControl");
                // After an early end, 1100 ticks must pass with neither the completion message nor
                // the ended help, so ending must stop the countdown.
                string after = s.Send("tick 1100");
                Assert.DoesNotContain("Traffic control complete", after);
                Assert.DoesNotContain("[help] Callout ended.", after);
            }
        }
    }

    public class TrafficStopBackupTests
    {
        [Fact]
        public void OfficerWalksToTheDriverAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("TrafficStopBackup");
                // The officer may use either the cop or the sheriff model and is marked by a
                // light-blue route blip.
                int officer = s.One(@"^Ped s_m_y_(cop|sheriff)_01 .* in #\d+ .*blip #\d+ LightBlue route");
                s.One(@"^Ped .* in #\d+ .*blip #\d+ Yellow");
                string arrival = s.Send("goto ped " + officer, "tick 3");
                // Within 3 ticks of the player's arrival, the officer must leave the vehicle and
                // walk off.
                Assert.Contains($"[task] #{officer} leave vehicle", arrival);
                Assert.Contains($"[task] #{officer} go to", arrival);
                s.EndsCleanly("TrafficStopBackup");
            }
        }

        [Fact]
        public void DriverThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("TrafficStopBackup", 500, () =>
                {
                    s.Accept("TrafficStopBackup");
                    return s.Send("goto ped " + s.One(@"^Ped s_m_y_(cop|sheriff)_01 .* in #\d+"), "tick 150");
                });
        }
    }

    public class TrailerChaseTests
    {
        /// <summary>Shared by TrailerChase and TrailerChaseSmall: the pursuit starts on approach and ends on arrest.</summary>
        internal static void PursuitOfTheTruck(string name)
        {
            using (var s = new HostSession())
            {
                s.Accept(name);
                s.One(@"^Ped .* persistent in #\d+ .*blip #\d+ Yellow route");
                // Exactly three persistent vehicles must be listed, since 3 - 1 = 2.
                Assert.Equal(2, s.World(@"^Vehicle .* persistent").Length - 1);
                // The count of 1 and a delegate that only approaches require the chase to follow
                // directly from reaching the callout.
                s.PursuitEndsTheCallout(name, 1, () => s.Send("goto callout", "tick"));
                s.Cleared();
            }
        }

        [Fact]
        public void PursuitEndsWhenTheDriverIsArrested() => PursuitOfTheTruck("TrailerChase");

        [Fact]
        public void EndKeyClearsTheTruckAndTrailer() => HostSession.EndKeyClearsTheScene("TrailerChase");
    }

    public class TrailerChaseSmallTests
    {
        [Fact]
        public void PursuitEndsWhenTheDriverIsArrested() => TrailerChaseTests.PursuitOfTheTruck("TrailerChaseSmall");

        [Fact]
        public void EndKeyClearsTheTruckAndTrailer() => HostSession.EndKeyClearsTheScene("TrailerChaseSmall");
    }

    public class TransitAssistanceTests
    {
        [Fact]
        public void DriverTalksOnTheActionKeyAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.TalkWhenTheSubjectWaits("TransitAssistance", @"^Ped ig_trafficwarden .*blip #\d+ \w+ route");
                s.One(@"^Vehicle bus .* persistent");
                s.EndsCleanly("TransitAssistance");
            }
        }

        [Fact]
        public void PassengerThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("TransitAssistance", 1000, () => s.PlayTalkingIfAsked("TransitAssistance", @"^Ped ig_trafficwarden .*blip"));
        }
    }

    public class VehicleBOLOTests
    {
        [Fact]
        public void HeadshotNoticeThenTheSuspectIsFoundNearby() => FlockHitTests.HeadshotNoticeThenTheSuspect("VehicleBOLO");

        [Fact]
        public void SuspectThatFleesIsChasedUntilArrested() => FlockHitTests.SuspectWhoFleesIsChased("VehicleBOLO");
    }

    public class VehicleInDitchTests
    {
        [Fact]
        public void VehicleIsFoundAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("VehicleInDitch");
                // The crashed vehicle must carry a yellow route blip, and one persistent ped must
                // be seated in a vehicle.
                s.One(@"^Vehicle .* persistent .*blip #\d+ Yellow route");
                s.One(@"^Ped .* persistent in #\d+");
                Assert.Contains("[help] Vehicle located. Render aid and assist in cleaning the scene.", s.Send("goto callout", "tick"));
                s.EndsCleanly("VehicleInDitch");
            }
        }
    }

    public class VehicleOnTrainTracksTests
    {
        [Fact]
        public void VehicleIsFoundAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("VehicleOnTrainTracks");
                s.One(@"^Vehicle .* persistent .*blip #\d+ Yellow route");
                Assert.Contains("[help] Vehicle located. Clear the vehicle from the train tracks.", s.Send("goto callout", "tick"));
                s.EndsCleanly("VehicleOnTrainTracks");
            }
        }

        [Fact]
        public void DriverThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("VehicleOnTrainTracks", 500, () => { s.Accept("VehicleOnTrainTracks"); return s.Send("goto callout", "tick 5"); });
        }
    }
}

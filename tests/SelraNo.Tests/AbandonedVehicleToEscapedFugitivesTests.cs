/*
 * xUnit facts that each drive one callout through a HostSession: accept or start it, find its
 * spawned peds, vehicles and objects in the world listing by regular expression, send host
 * commands such as goto, leave, key and tick, and check the tagged output lines. One gives the
 * number of a matching world entry. That number comes back in commands ("goto ped 12") and in
 * expected lines such as "[task] #12 ...", which TaskInvoker.Give writes as "#" + ped number +
 * task name. Game time is virtual: each tick adds Simulation.TickMs (100 ms), so "tick 3" is 300
 * ms. Most tests end with the end key clearing the scene or a pursuit ending the callout.
 */
using System.Globalization;
using Xunit;

namespace SelraNo.Tests
{
    public class AbandonedVehicleTests
    {
        [Fact]
        public void VehicleIsFoundAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("AbandonedVehicle");
                s.One(@"^Vehicle .* persistent .*blip #\d+ Yellow route");
                // One tick after goto is needed: the callout's Process runs only inside
                // Simulation.Tick, so the arrival help appears in the tick's output, not in the
                // goto's.
                Assert.Contains("[help] Vehicle located. Clear the vehicle and coordinate its removal.", s.Send("goto callout", "tick"));
                s.EndsCleanly("AbandonedVehicle");
            }
        }

        [Fact]
        public void DriverThatFleesIsChasedUntilArrested()
        {
            // The setup goes in as a lambda that returns its own output. "tick 3" gives the driver
            // 300 ms of game time on scene before the pursuit check takes over.
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("AbandonedVehicle", 3000, () => { s.Accept("AbandonedVehicle"); return s.Send("goto callout", "tick 3"); });
        }
    }

    public class ActiveShooterTests
    {
        [Fact]
        public void ArrivalCallsBackupAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("ActiveShooter");
                // The shooter must already be a persistent ped right after acceptance, before any
                // tick has run.
                Assert.NotEmpty(s.World(@"^Ped .* persistent"));
                Assert.Contains("blip", s.Send("world"));
                string arrival = s.Send("goto callout", "tick");
                // Backup and help both come from the arrival tick, so one Send's output holds both
                // lines.
                Assert.Contains("[backup] SwatTeam Code3", arrival);
                Assert.Contains("[help] Search the area for the active shooter", arrival);
                s.EndsCleanly("ActiveShooter");
            }
        }

        [Fact]
        public void ShooterThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("ActiveShooter", 2000, () => { s.Accept("ActiveShooter"); return s.Send("goto callout", "tick 5"); });
        }
    }

    public class AirAssistTests
    {
        [Fact]
        public void SuspectIsLocatedUnderTheHelicopterAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("AirAssist");
                s.One(@"^Vehicle polmav .*blip #\d+ LightBlue");
                // "task: cruise" is the name TaskInvoker.CruiseWithVehicle gives its task, so this
                // picks the ped that the callout set cruising in a vehicle.
                int suspect = s.One(@"^Ped .* in #\d+ task: cruise");
                Assert.Contains("[help] Suspect located, preform a traffic stop", s.Send("goto ped " + suspect, "tick 2"));
                s.EndsCleanly("AirAssist");
            }
        }

        [Fact]
        public void SuspectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("AirAssist", 2000, () => { s.Accept("AirAssist"); return s.Send("goto callout", "tick 3"); });
        }
    }

    public class AnimalInRoadWayTests
    {
        [Fact]
        public void AnimalFleesFromThePlayerAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("AnimalInRoadWay");
                int animal = s.One(@"^Ped a_c_\w+ .*blip #\d+ Yellow route");
                string arrival = s.Send("goto callout", "tick");
                // ReactAndFlee writes "flee from #" + the target's number, so this line shows both
                // which ped flees and from whom.
                Assert.Contains($"[task] #{animal} flee from #1", arrival);
                Assert.Contains("[help] Use your vehicle to assist the ~y~animal ~w~into getting off of the roadway.", arrival);
                s.EndsCleanly("AnimalInRoadWay");
            }
        }
    }

    public class BackupRequiredTests
    {
        [Fact]
        public void OfficerAndSubjectWaitAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("BackupRequired");
                s.One(@"^Ped s_m_y_(cop|sheriff)_01 .*blip #\d+ LightBlue route");
                s.One(@"^Vehicle (police|sheriff) .* persistent");
                s.Send("goto callout", "tick 5");
                // After five ticks (500 ms) on scene, the officer's blip must still be LightBlue
                // but no longer carry a route; the world listing is read twice, once for each
                // check.
                Assert.Contains("LightBlue", s.Send("world"));
                Assert.DoesNotContain("LightBlue route", s.Send("world"));
                s.EndsCleanly("BackupRequired");
            }
        }

        [Fact]
        public void SubjectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("BackupRequired", 2000, () => { s.Accept("BackupRequired"); return s.Send("goto callout", "tick 300"); });
        }
    }

    public class BarFightTests
    {
        [Fact]
        public void TalkStartsOnTheActionKeyAndTheEndKeyClearsTheScene()
        {
            // The session's INI text sets the action key. InitializationFile.Read trims both sides
            // of '=' and matches section and key without regard to case, so "ActionKey = F9" reads
            // as F9.
            using (var s = new HostSession("[Keys]\nActionKey = F9\n"))
            {
                int subject = 0;
                // calloutType 2: the subjects wait to be spoken to (else they fight at once).
                s.PlayUntil(@"^\[help\] Press ~y~F9 ~w~to interact with the subject\.", 200, () =>
                {
                    s.Accept("BarFight");
                    subject = s.One(@"^Ped .*blip #\d+ Yellow route");
                    return s.Send("goto callout", "tick");
                });
                // Y is not the action key in this session, so pressing it beside the subject must
                // start no dialogue; the next line checks that F9 does.
                Assert.DoesNotContain("[subtitle]", s.Send("goto ped " + subject, "key Y", "tick 3"));
                Assert.Contains("[subtitle]", s.Send("key F9", "tick 3"));
                s.EndsCleanly("BarFight");
            }
        }

        [Fact]
        public void SubjectsThatFleeAreChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("BarFight", 3000, () => s.PlayTalkingIfAsked("BarFight", @"^Ped .*blip #\d+ Yellow route"));
        }
    }

    public class DepartmentOperationTests
    {
        [Fact]
        public void BikeIsSpawnedBehindThePatrolCarAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("DepartmentOperation");
                s.One(@"^Ped .* persistent task: wander");
                Assert.Contains("[help] Press ~y~Y ~w~at the back of your vehicle to spawn a police bike / atv.", s.Send("goto callout", "tick"));
                // The position is read back so that the next goto can be placed relative to the
                // car.
                float[] car = s.PlayerPosition();
                // Y minus 3 is behind a car with heading 0, since MathHelper.DirectionOf(0) is (0,
                // 1, 0). With the stub's 4.5 m model length, 3 m from the centre is 0.75 m past
                // the rear. InvariantCulture keeps '.' as the decimal point whatever the machine's
                // culture.
                s.Send("leave", string.Format(CultureInfo.InvariantCulture, "goto {0} {1} {2}", car[0], car[1] - 3f, car[2]));
                // Either vehicle kind is accepted; the world check below wants whichever one was
                // spawned to be persistent.
                Assert.Matches(@"\[help\] (Bicycle|ATV) Spawned\.", s.Send("key Y", "tick"));
                s.One(@"^Vehicle (scorcher|blazer2) .* persistent");
                // A second Y press at the same spot removes the spawned vehicle again.
                Assert.Contains("[help] Vehicle deleted.", s.Send("key Y", "tick"));
                s.EndsCleanly("DepartmentOperation");
            }
        }

        [Fact]
        public void PlayerWhoArrivesOnFootIsStillOfferedTheBike()
        {
            using (var s = new HostSession())
            {
                s.Accept("DepartmentOperation");
                // "leave" comes before "goto", so the player reaches the scene on foot and the
                // prompt must still appear.
                Assert.Contains("[help] Press ~y~Y ~w~at the back of your vehicle to spawn a police bike / atv.", s.Send("leave", "goto callout", "tick"));
                // An exception in a fiber does not reach xUnit: GameFiber.Run catches it and
                // writes an [exception] line, so a crash on arrival would show only in the output.
                s.NoException();
            }
        }
    }

    public class DisabledVehicleTests
    {
        [Fact]
        public void DriverIsFoundAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                // This callout is begun with host commands rather than Accept. The driver and the
                // vehicle must exist before it is accepted.
                s.Send("duty on", "start DisabledVehicle");
                int driver = s.One(@"^Ped .* persistent .*blip #\d+ Yellow route");
                s.One(@"^Vehicle .* persistent");
                // The test goes to the driver first, then ticks until the accepted line appears,
                // with 100 as the bound passed to TickUntil.
                string arrival = s.Send("goto ped " + driver) + s.TickUntil("[callout] DisabledVehicle accepted", 100);
                // The help line may come in those ticks or on the next one, so both outputs are
                // searched together.
                Assert.Contains("[help] Disabled vehicle located. Block traffic, call a towtruck", arrival + s.Send("tick"));
                s.EndsCleanly("DisabledVehicle");
            }
        }

        [Fact]
        public void DriverThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("DisabledVehicle", 2000, () => { s.Accept("DisabledVehicle"); return s.Send("goto callout", "tick 300"); });
        }
    }

    public class DisorderlyConductTests
    {
        [Fact]
        public void SubjectsAreFoundAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("DisorderlyConduct");
                // Both subjects, and no other entry, must be persistent peds with yellow blips.
                Assert.Equal(2, s.World(@"^Ped .* persistent .*blip #\d+ Yellow").Length);
                Assert.Contains("[help] Search the area and investigate the call.", s.Send("goto callout", "tick"));
                s.EndsCleanly("DisorderlyConduct");
            }
        }

        [Fact]
        public void SubjectsThatFleeAreChasedUntilArrested()
        {
            // 100 ticks is 10 s of game time on scene.
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("DisorderlyConduct", 1000, () => { s.Accept("DisorderlyConduct"); return s.Send("goto callout", "tick 100"); });
        }
    }

    public class DomesticTests
    {
        [Fact]
        public void CallerTalksOnTheActionKeyAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                // The caller is found by a green blip, unlike the yellow subjects of the other
                // callouts.
                s.TalkWhenTheSubjectWaits("Domestic", @"^Ped .*blip #\d+ Green", "[help] Press ~y~Y~w~ to interact with the ~g~caller~w~.");
                s.EndsCleanly("Domestic");
            }
        }

        [Fact]
        public void SuspectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("Domestic", 2000, () => { s.Accept("Domestic"); return s.Send("goto callout", "tick 100"); });
        }
    }

    public class EscapedFugitivesTests
    {
        [Fact]
        public void PursuitStartsOnArrivalAndEndsWhenTheFugitivesAreArrested()
        {
            using (var s = new HostSession())
            {
                s.Accept("EscapedFugitives");
                Assert.NotEmpty(s.World(@"^Ped .* persistent .*blip"));
                // The session has already accepted the callout, so the lambda only needs to bring
                // the player to the scene and run one tick.
                s.PursuitEndsTheCallout("EscapedFugitives", 1, () => s.Send("goto callout", "tick"));
            }
        }

        [Fact]
        public void EndKeyClearsTheScene() => HostSession.EndKeyClearsTheScene("EscapedFugitives");
    }
}

/*
 * Runs the callouts from PedestrianHit to Shoplifting2 in the host through HostSession. Each test
 * uses a fresh game folder, accepts a callout and picks scene entities out of the world listing by
 * pattern. It then moves the player, presses keys, ticks and asserts on the printed lines. Most
 * callouts get two tests: the End key ends the callout and leaves no persistent entity or blip,
 * and a pursuit test replays the callout until a pursuit starts, then checks that only the arrest
 * ends it. Where a scene can branch, PlayUntil replays it up to a try limit.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SelraNo.Tests
{
    public class PedestrianHitTests
    {
        /// <summary>Accepts the callout, talks to the driver (the ped with the yellow route blip) and waits for the reaction.</summary>
        internal static string TalkToTheDriver(HostSession s, string name, out int driver)
        {
            s.Accept(name);
            // One skips the player and patrol car (#1, #2) and fails unless exactly one ped has a
            // yellow route blip.
            driver = s.One(@"^Ped .* blip #\d+ Yellow route");
            Assert.Contains("[help] Press ~y~Y~w~ to interact with the subject.", s.Send("goto ped " + driver, "tick"));
            s.TalkTo(driver);
            // Ninety ticks after the talk give the driver time to react; a drive-off shows as an
            // enter task followed by a pursuit line.
            return s.Send("tick 90");
        }

        /// <summary>The driver who gets back in the car is chased; the callout ends only when the chase does.</summary>
        internal static void DriverWhoDrivesOffIsChased(string name, int tries)
        {
            using (var s = new HostSession())
            {
                int driver = 0;
                // Each play calls Accept, which restarts the callout, so driver ends up holding
                // the driver of the play that matched: a line ending in enter #N and, on a later
                // line, one starting with [pursuit].
                string play = s.PlayUntil(@"enter #\d+\n[\s\S]*^\[pursuit\]", tries, () => TalkToTheDriver(s, name, out driver));
                Assert.DoesNotContain($"[callout] {name} ended", play);
                // While the driver is free, twenty more ticks must print no ended line at all.
                Assert.DoesNotContain("ended", s.Send("tick 20"));
                Assert.Contains($"[callout] {name} ended", s.Send("arrest " + driver, "tick"));
                s.NoException();
            }
        }

        [Fact]
        public void DriverTalksAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("PedestrianHit");
                // The victim must be the single persistent dead ped with a green blip.
                s.One(@"^Ped .* persistent dead .*blip #\d+ Green");
                s.TalkStarts(@"^Ped .* blip #\d+ Yellow route");
                s.EndsCleanly("PedestrianHit");
            }
        }

        [Fact]
        public void DriverThatDrivesOffIsChasedUntilArrested() => DriverWhoDrivesOffIsChased("PedestrianHit", 1500);
    }

    public class PersonWithWeaponTests
    {
        [Fact]
        public void SuspectReactsToThePlayerAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("PersonWithWeapon");
                // Apart from the player and patrol car, the suspect is the only persistent ped.
                int suspect = s.One(@"^Ped .* persistent");
                Assert.Contains("blip", s.Send("world"));
                s.Send("goto ped " + suspect, "tick 2");
                // Once the player reaches the suspect, no route may remain in the listing.
                Assert.DoesNotContain("route", s.Send("world"));
                s.EndsCleanly("PersonWithWeapon");
            }
        }

        [Fact]
        public void SuspectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("PersonWithWeapon", 1000, () =>
                {
                    s.Accept("PersonWithWeapon");
                    // A play is the accept, the walk to the suspect and three ticks; it is
                    // repeated until it prints a pursuit suspect line.
                    return s.Send("goto ped " + s.One(@"^Ped .* persistent"), "tick 3");
                });
        }
    }

    public class PetTrappedTests
    {
        [Fact]
        public void OwnerTalksThenTheWindowIsBrokenAndThePetFreed()
        {
            using (var s = new HostSession())
            {
                int pet = 0;
                // The owner may turn on the player after the talk (a pursuit or a fight); then there is no window to break.
                s.PlayUntil(@"\A(?![\s\S]*(\[pursuit\]|fight #))[\s\S]*next to the passanger window to break it open\.", 200, () =>
                {
                    s.Accept("PetTrapped");
                    // The pet is the animal model (a_c_ prefix) sitting in a vehicle; the owner is
                    // the persistent non-animal ped with a blip.
                    pet = s.One(@"^Ped a_c_\w+ .* in #\d+");
                    int owner = s.One(@"^Ped (?!a_c_).* persistent .*blip");
                    s.Send("goto ped " + owner, "tick");
                    return s.TalkTo(owner, "next to the passanger window to break it open.");
                });
                // One excludes the patrol car, so the trapped car must be the only other
                // persistent vehicle.
                int car = s.One(@"^Vehicle .* persistent");
                // Standing at the car, the action key breaks the window, and a hundred ticks let
                // the pet get out.
                string freed = s.Send("goto vehicle " + car, "key Y", "tick 100");
                Assert.Contains($"[task] #{pet} leave vehicle", freed);
                Assert.Contains("[help] You can use ~o~Stop The Ped ~w~to call animal control", freed);
                // The freed pet has to be among the animals the listing shows as dead.
                Assert.Contains(pet, s.World(@"^Ped a_c_\w+ .* dead"));
                s.EndsCleanly("PetTrapped");
            }
        }
    }

    public class PoliceImpersonatorTests
    {
        [Fact]
        public void VehicleIsLocatedAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("PoliceImpersonator");
                int suspect = s.One(@"^Ped .* persistent in #\d+");
                // Reaching the persistent driver in a vehicle prints the traffic stop help within
                // two ticks.
                Assert.Contains("[help] Vehicle located. Conduct a traffic stop", s.Send("goto ped " + suspect, "tick 2"));
                s.EndsCleanly("PoliceImpersonator");
            }
        }

        [Fact]
        public void SuspectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("PoliceImpersonator", 2000, () =>
                {
                    s.Accept("PoliceImpersonator");
                    return s.Send("goto ped " + s.One(@"^Ped .* persistent in #\d+"), "tick 3");
                });
        }
    }

    public class RoadRageTests
    {
        [Fact]
        public void DriversReactOnArrivalAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("RoadRage");
                Assert.NotEmpty(s.World(@"^Vehicle .* persistent"));
                Assert.Contains("route", s.Send("world"));
                s.Send("goto callout", "tick 2");
                // The route shown while driving out must be gone after arriving at the callout
                // spot.
                Assert.DoesNotContain("route", s.Send("world"));
                s.EndsCleanly("RoadRage");
            }
        }

        [Fact]
        public void DriverThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("RoadRage", 500, () => { s.Accept("RoadRage"); return s.Send("goto callout", "tick 100"); });
        }
    }

    public class RoadRage2Tests
    {
        [Fact]
        public void SuspectIsLocatedAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("RoadRage2");
                // The cruise task tells the suspect apart from any other ped sitting in a vehicle.
                int suspect = s.One(@"^Ped .* persistent in #\d+ task: cruise");
                Assert.Contains("[help] Suspect located, preform a traffic stop", s.Send("goto ped " + suspect, "tick 2"));
                s.EndsCleanly("RoadRage2");
            }
        }

        [Fact]
        public void SuspectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
            {
                int suspect = 0;
                string chase = null;
                s.PursuitEndsTheCallout("RoadRage2", 200, () =>
                {
                    s.Accept("RoadRage2");
                    suspect = s.One(@"^Ped .* persistent in #\d+ task: cruise");
                    // chase keeps the last play's output, the one that started the pursuit, so it
                    // can be checked against that play's suspect.
                    return chase = s.Send("goto callout", "tick 5");
                });
                // The word boundary keeps a suspect #12 from matching #123.
                Assert.Matches($@"\[pursuit\] #\d+ suspect #{suspect}\b", chase);
            }
        }
    }

    public class RoadkillTests
    {
        [Fact]
        public void DriverTalksAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("Roadkill");
                // The scene must hold a single dead animal ped before the driver is spoken to.
                s.One(@"^Ped a_c_\w+ .* dead");
                s.TalkStarts(@"^Ped .* blip #\d+ Yellow route");
                s.EndsCleanly("Roadkill");
            }
        }

        [Fact]
        public void DriverThatDrivesOffIsChasedUntilArrested() => PedestrianHitTests.DriverWhoDrivesOffIsChased("Roadkill", 1000);
    }

    public class SecurityAssistanceTests
    {
        [Fact]
        public void GuardTalksOnTheActionKeyAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                // calloutType 2 has the subjects wait to be spoken to.
                s.TalkWhenTheSubjectWaits("SecurityAssistance", @"^Ped .*blip #\d+ \w+ route");
                s.EndsCleanly("SecurityAssistance");
            }
        }

        [Fact]
        public void SubjectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("SecurityAssistance", 1000, () => { s.Accept("SecurityAssistance"); return s.Send("goto callout", "tick 200"); });
        }
    }

    public class ShootingChaseTests
    {
        [Fact]
        public void PursuitEndsWhenTheShootersAreArrested()
        {
            using (var s = new HostSession())
            {
                s.Accept("ShootingChase");
                Assert.NotEmpty(s.World(@"^Ped .* persistent in #\d+ .*blip"));
                // Process waits 8 s after starting the chase before it checks the pursuit again.
                s.PursuitEndsTheCallout("ShootingChase", 1, () => s.Send("goto callout", "tick 90"));
                // The three passengers are sent into combat once, not again on every tick.
                Assert.Equal(3, Regex.Matches(s.Output, @"\[task\] #\d+ fight #1").Count);
            }
        }

        [Fact]
        public void EndKeyClearsTheScene() => HostSession.EndKeyClearsTheScene("ShootingChase", "goto callout", "tick 90");
    }

    public class ShopliftingTests
    {
        [Fact]
        public void EachTalksOnItsOwnActionKeyThenOneDecisionAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                int guard = s.TalkWhenTheSubjectWaits("Shoplifting", @"^Ped .*blip #\d+ \w+ route");
                // The suspect is the first non-dismissed persistent ped past #2 that is not the
                // guard.
                int suspect = s.World(@"^Ped (?!.* dismissed).* persistent").First(n => n > 2 && n != guard);
                // The guard's talk has to finish, prompting for the other subject, before the
                // suspect is spoken to.
                s.TickUntil("[help] This subject has nothing else to say. Press ~y~Y~w~ to interact with the other subject.");
                s.TalkTo(suspect, "[help] Based on the information gathered");
                s.Send("tick 100");
                Assert.Single(Regex.Matches(s.Output, Regex.Escape("[help] Based on the information gathered")));
                // Both are counted over the whole output after a hundred more ticks, so the
                // decision help and the clear task must each appear exactly once.
                Assert.Single(Regex.Matches(s.Output, Regex.Escape($"[task] #{suspect} clear")));
                s.EndsCleanly("Shoplifting");
            }
        }

        [Fact]
        public void ShoplifterThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("Shoplifting", 1000, () => s.PlayTalkingIfAsked("Shoplifting", @"^Ped .*blip #\d+ \w+ route"));
        }
    }

    public class Shoplifting2Tests
    {
        [Fact]
        public void ClerkTalksOnTheActionKeyAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                // A talk that is still going when the action key is pressed again.
                string talk = s.PlayUntil(@"\A(?![\s\S]*nothing else to say)", 50, () =>
                {
                    s.Accept("Shoplifting2");
                    s.Send("goto ped " + s.One(@"^Ped .*blip #\d+ \w+ route"), "tick");
                    return s.Send("key Y", "tick 3");
                });
                Assert.Contains("[subtitle]", talk);
                string rest = s.Send("key Y", "tick 160");
                // After the second press and 160 ticks, the closing help may appear only once.
                Assert.Single(Regex.Matches(rest, Regex.Escape("[help] The subject has nothing else to say. Search for the suspect")));
                s.EndsCleanly("Shoplifting2");
            }
        }

        [Fact]
        public void ShoplifterThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("Shoplifting2", 500, () =>
                {
                    s.Accept("Shoplifting2");
                    int clerk = s.One(@"^Ped .*blip #\d+ \w+ route");
                    s.Send("goto ped " + clerk, "tick");
                    s.TalkTo(clerk);
                    // The suspect is the other non-dismissed persistent ped past #2, found once
                    // the clerk's talk is over.
                    int suspect = s.World(@"^Ped (?!.* dismissed).* persistent").First(n => n > 2 && n != clerk);
                    s.TalkTo(suspect, "[help] Based on the information gathered, decide whether you have enough probable cause");
                    // A hundred ticks after the decision help give the suspect time to flee.
                    return s.Send("tick 100");
                });
        }
    }
}

/*
 * More xUnit facts in the same style, one class per callout, driving a HostSession with host
 * commands and checking the tagged output lines. Several tests here check that a callout ends by
 * itself: an "ended" line, then Cleared, and sometimes many further ticks in which nothing of the
 * callout may appear. FlockHitTests also holds two internal helpers that take the callout's name,
 * so the same two checks can run for another callout. PlayUntil takes a lambda that sets the
 * callout up and returns its output, and it repeats the setup until that output matches a pattern.
 */
using Xunit;

namespace SelraNo.Tests
{
    public class EscortTests
    {
        [Fact]
        public void EscortedVehicleDrivesToItsDestinationAndTheCalloutEndsByItself()
        {
            using (var s = new HostSession())
            {
                s.Accept("Escort");
                // The driver must be a persistent ped seated in a vehicle, with a blip of any
                // colour that shows a route.
                int driver = s.One(@"^Ped .* persistent in #\d+ .*blip #\d+ \w+ route");
                string drive = s.Send("goto ped " + driver, "tick");
                // The drive task is issued on the arrival tick, and its IssuedAt is that tick's
                // TickCount.
                Assert.Contains($"[task] #{driver} drive to", drive);
                // CompleteMove finishes a moving task only on a later tick (IssuedAt < TickCount).
                // So on the next tick the van jumps to its destination, and the callout can end
                // within these two ticks.
                Assert.Contains("[callout] Escort ended", drive + s.Send("tick 2"));
                s.Cleared();
            }
        }

        [Fact]
        public void EndKeyClearsTheScene() => HostSession.EndKeyClearsTheScene("Escort");
    }

    public class Escort2Tests
    {
        private static int StartEscort(HostSession s)
        {
            s.Accept("Escort2");
            // Returns the driver's number for the goto commands that follow.
            return s.One(@"^Ped .* persistent in #\d+ .*blip #\d+ \w+ route");
        }

        [Fact]
        public void EvidenceIsDeliveredAndTheCalloutEndsByItself()
        {
            using (var s = new HostSession())
            {
                int driver = StartEscort(s);
                string arrival = s.Send("goto ped " + driver, "tick 3");
                Assert.Contains("Escort the evidence van to its destination.", arrival);
                // The protect instruction may come within the arrival ticks or the next three, so
                // both outputs are searched.
                Assert.Contains("Stay nearby and protect the transport vehicle for a moment.", arrival + s.Send("tick 3"));
                // The delivery takes much longer, so the test ticks until the ended line, with 200
                // as the bound, and then looks for the success text in that output.
                string delivered = s.TickUntil("[callout] Escort2 ended", 200);
                Assert.Contains("Evidence successfully delivered. Return to patrol.", delivered);
                s.Cleared();
            }
        }

        [Fact]
        public void CalloutFailsWhenTheEscortedDriverDiesAndShowsNoSuccessAfterwards()
        {
            using (var s = new HostSession())
            {
                int driver = StartEscort(s);
                Assert.Contains("Stay nearby and protect the transport vehicle for a moment.", s.Send("goto ped " + driver, "tick 6"));
                // Killing the driver and one tick must give both the failure text and the ended
                // line.
                string failed = s.Send("kill " + driver, "tick");
                Assert.Contains("The evidence was stolen, you have failed.", failed);
                Assert.Contains("[callout] Escort2 ended", failed);
                s.Cleared();
                // 200 more ticks (20 s of game time) must show neither the success text nor the
                // generic end notice, so nothing of the ended callout may still be running and
                // reporting.
                string after = s.Send("tick 200");
                Assert.DoesNotContain("Evidence successfully delivered.", after);
                Assert.DoesNotContain("[help] Callout ended.", after);
            }
        }

        [Fact]
        public void EndKeyClearsTheSceneAndNoPursuersFollow()
        {
            using (var s = new HostSession())
            {
                // The lambda returns Accept's output, and the setup is repeated until that output
                // reads "Callout Type = 2".
                s.PlayUntil("Callout Type = 2", 50, () => s.Accept("Escort2"));
                s.Send("goto ped " + s.One(@"^Ped .* persistent in #\d+ .*blip #\d+ \w+ route"), "tick 3");
                s.EndsCleanly("Escort2");
                // TaskInvoker.Give writes a [task] line for every task it hands out. No such line
                // in 200 ticks means no ped is given anything after the scene is cleared.
                Assert.DoesNotContain("[task]", s.Send("tick 200"));
            }
        }
    }

    public class FireAssistTests
    {
        [Fact]
        public void TalkStartsOnTheActionKeyAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("FireAssist");
                int subject = s.One(@"^Ped .* persistent .*blip #\d+ \w+ route");
                // The prompt names Y, the action key when the session gets no INI text.
                Assert.Contains("[help] Press ~y~Y~w~ to interact with the subject.", s.Send("goto ped " + subject, "tick"));
                Assert.Contains("[subtitle]", s.Send("key Y", "tick 3"));
                s.EndsCleanly("FireAssist");
            }
        }

        [Fact]
        public void SubjectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("FireAssist", 2000, () =>
                {
                    s.Accept("FireAssist");
                    int subject = s.One(@"^Ped .* persistent .*blip #\d+ \w+ route");
                    s.Send("goto ped " + subject, "tick");
                    // TalkTo goes through the dialogue until its last help line. The 200 ticks
                    // that follow (20 s) give the subject time to flee.
                    return s.TalkTo(subject, "[help] This subject has nothing else to say.") + s.Send("tick 200");
                });
        }
    }

    public class FlockHitTests
    {
        /// <summary>Shared by FlockHit and VehicleBOLO: the headshot notice comes, then the suspect is found nearby.</summary>
        internal static void HeadshotNoticeThenTheSuspect(string name)
        {
            using (var s = new HostSession())
            {
                s.Accept(name);
                int suspect = s.One(@"^Ped .* persistent in #\d+");
                // The stub's ISPEDHEADSHOTREADY is true for any handle that REGISTERPEDHEADSHOT
                // gave out, so the notice can come on the first ticks.
                Assert.Contains("Vehicle Description: ~y~", s.TickUntil("Vehicle Description: ~y~", 100));
                Assert.Contains("[help] Suspect located, preform a traffic stop", s.Send("goto ped " + suspect, "tick 2"));
                s.EndsCleanly(name);
            }
        }

        /// <summary>Shared by FlockHit and VehicleBOLO: a suspect who flees is chased until arrested.</summary>
        internal static void SuspectWhoFleesIsChased(string name)
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout(name, 1000, () =>
                {
                    s.Accept(name);
                    // 90 ticks (9 s of game time) pass before the player goes to the callout.
                    return s.Send("tick 90", "goto callout", "tick 3");
                });
        }

        [Fact]
        public void HeadshotNoticeThenTheSuspectIsFoundNearby() => HeadshotNoticeThenTheSuspect("FlockHit");

        [Fact]
        public void SuspectThatFleesIsChasedUntilArrested() => SuspectWhoFleesIsChased("FlockHit");
    }

    public class FootchaseTests
    {
        [Fact]
        public void FootPursuitEndsWhenTheSuspectIsArrested()
        {
            using (var s = new HostSession())
            {
                s.Accept("Footchase");
                // Footchase is accepted before the check, so the lambda only brings the player to
                // the scene.
                s.PursuitEndsTheCallout("Footchase", 1, () => s.Send("goto callout", "tick"));
            }
        }

        [Fact]
        public void EndKeyClearsTheScene() => HostSession.EndKeyClearsTheScene("Footchase");
    }

    public class GunStoreRobberyTests
    {
        [Fact]
        public void RobbersThatFleeAreChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("GunStoreRobbery", 500, () => { s.Accept("GunStoreRobbery"); return s.Send("goto callout", "tick 5"); });
        }

        [Fact]
        public void EndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("GunStoreRobbery");
                Assert.NotEmpty(s.World(@"^Ped .* persistent"));
                s.Send("goto callout", "tick 5");
                s.EndsCleanly("GunStoreRobbery");
            }
        }
    }

    public class HighSpeedChaseTests
    {
        [Fact]
        public void EndKeyClearsTheScene() => HostSession.EndKeyClearsTheScene("HighSpeedChase", "goto callout", "tick");
    }

    public class MutualAidChaseTests
    {
        [Fact]
        public void PursuitEndsWhenTheSuspectIsArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("MutualAidChase", 50, () => { s.Accept("MutualAidChase"); return s.Send("goto callout", "tick 5"); });
        }

        [Fact]
        public void EndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("MutualAidChase");
                // The other officer may be either model, but must be persistent.
                Assert.NotEmpty(s.World(@"^Ped s_m_y_(cop|sheriff)_01 .* persistent"));
                s.EndsCleanly("MutualAidChase");
            }
        }
    }

    public class ObjectInRoadTests
    {
        [Fact]
        public void ObjectIsPickedUpAndSetDownOnTheActionKeyThatThePromptsName()
        {
            // The action key is E here, so every prompt below must name E instead of Y.
            using (var s = new HostSession("[Keys]\nActionKey = E\n"))
            {
                s.Accept("ObjectInRoad");
                int item = s.One(@"^Object .* blip #\d+ \w+ route");
                // The player leaves the car and is moved to the object itself. The prompt comes on
                // the tick after that.
                Assert.Contains("[help] Press ~y~E ~w~to pickup the object and move it off the road.", s.Send("goto callout", "leave", "goto vehicle " + item, "tick"));
                Assert.Contains("[help] Press ~y~E ~w~to set the object on the ground.", s.Send("key E", "tick"));
                // The object is carried to (0, 0, 29) and set down there, so the world line must
                // show it at that place.
                s.Send("goto 0 0 29");
                Assert.Contains("[help] Press ~y~E ~w~to pick up the object.", s.Send("key E", "tick"));
                // Vector3.ToString writes one decimal per axis, as in "0.2 0.4 29.0", so the
                // object must lie within 1 m of X and Y 0 at height 29.
                Assert.Contains(item, s.World(@"at 0\.\d 0\.\d 29\.0"));
                s.EndsCleanly("ObjectInRoad");
            }
        }
    }

    public class OfficerDownTests
    {
        [Fact]
        public void ArrivalCallsBackupAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("OfficerDown");
                s.One(@"^Ped s_m_y_(cop|sheriff)_01 .* persistent");
                s.One(@"^Vehicle .* persistent");
                string arrival = s.Send("goto callout", "tick");
                // Arrival must call a local unit at Code 3 and show the aid instruction in the
                // same output.
                Assert.Contains("[backup] LocalUnit Code3", arrival);
                Assert.Contains("[help] Render aid to the downed officer and search for the suspect.", arrival);
                s.EndsCleanly("OfficerDown");
            }
        }
    }

    public class PCPOverdoseTests
    {
        [Fact]
        public void SuspectIsLocatedAndTheEndKeyClearsTheScene()
        {
            using (var s = new HostSession())
            {
                s.Accept("PCPOverdose");
                int suspect = s.One(@"^Ped .* persistent");
                string arrival = s.Send("goto callout", "tick 2");
                Assert.Contains("Search the area for the suspect.", arrival);
                // The search text comes on arrival, and "Suspect located." only after the player
                // goes to the suspect, so both outputs are joined.
                Assert.Contains("[help] Suspect located.", arrival + s.Send("goto ped " + suspect, "tick 2"));
                s.EndsCleanly("PCPOverdose");
            }
        }

        [Fact]
        public void SuspectThatFleesIsChasedUntilArrested()
        {
            using (var s = new HostSession())
                s.PursuitEndsTheCallout("PCPOverdose", 2000, () =>
                {
                    s.Accept("PCPOverdose");
                    int suspect = s.One(@"^Ped .* persistent");
                    // 100 ticks (10 s) next to the suspect give the flight time to start before
                    // the pursuit check.
                    return s.Send("goto callout", "tick 2", "goto ped " + suspect, "tick 100");
                });
        }
    }
}

using Xunit;

namespace SelraNo.Tests
{
    public class PedestrianHitTests
    {
        /// <summary>To the talk with the driver (Person_01) and its end; returns all printed.</summary>
        private static string Talk(HostSession s, out int driver)
        {
            string got = s.Accept("PedestrianHit");
            driver = s.One(@"^Ped .* blip #\d+ Yellow route");
            got += s.Send("goto ped " + driver, "tick");
            Assert.Contains("[help] Press ~y~Y~w~ to interact with the subject.", got);
            s.TalkTo(driver);
            return s.Send("tick 90");
        }

        [Fact]
        public void DriverThatDrivesOffIsChasedUntilArrested()
        {
            using (var s = new HostSession())
            {
                int driver = 0;
                string play = s.PlayUntil(@"enter #\d+\n[\s\S]*^\[pursuit\]", 1500, () => Talk(s, out driver));
                Assert.Contains("[pursuit]", play);
                Assert.DoesNotContain("[callout] PedestrianHit ended", play);
                Assert.DoesNotContain("ended", s.Send("tick 20"));
                Assert.Contains("[callout] PedestrianHit ended", s.Send("arrest " + driver, "tick"));
                s.NoException();
            }
        }
    }

    public class RoadkillTests
    {
        private static string Talk(HostSession s, out int driver)
        {
            s.Accept("Roadkill");
            driver = s.One(@"^Ped .* blip #\d+ Yellow route");
            Assert.Contains("[help] Press ~y~Y~w~ to interact with the subject.", s.Send("goto ped " + driver, "tick"));
            s.TalkTo(driver);
            return s.Send("tick 90");
        }

        [Fact]
        public void DriverThatDrivesOffIsChasedUntilArrested()
        {
            using (var s = new HostSession())
            {
                int driver = 0;
                string play = s.PlayUntil(@"enter #\d+\n[\s\S]*^\[pursuit\]", 1000, () => Talk(s, out driver));
                Assert.Contains("[pursuit]", play);
                Assert.DoesNotContain("[callout] Roadkill ended", play);
                Assert.DoesNotContain("ended", s.Send("tick 20"));
                Assert.Contains("[callout] Roadkill ended", s.Send("arrest " + driver, "tick"));
                s.NoException();
            }
        }
    }
}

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
                int driver = 0;
                // calloutType 2 (half the draws) has the driver talk on the action key.
                s.PlayUntil(@"^\[help\] Press ~y~Y~w~ to interact", 60, () =>
                {
                    s.Accept("SuspiciousVehicle");
                    driver = s.One(@"^Ped .* in #\d+");
                    return s.Send("goto callout", "tick");
                });
                s.TalkTo(driver);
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
                s.TickUntil("~y~Suspect with Warrant~w~ | Approach with", 100);
                s.TickUntil("[help] Search area has been updated.", 450);
                s.TickUntil("~y~Suspect with Warrant~w~ | Suspect with warrant spotted in area.", 100);
                s.NoException();
            }
        }
    }
}

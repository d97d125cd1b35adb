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
                Assert.Contains("[pursuit]", play);
                Assert.DoesNotContain("[callout] UnknownTrouble ended", play);
                Assert.Contains("[callout] UnknownTrouble ended", s.ArrestSuspects());
                s.NoException();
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
                Assert.Contains("[callouts] VehicleInCanal Medium", s.Send("duty on", "callouts"));
                s.Accept("VehicleInCanal");
                Assert.Contains("[help] Vehicle located. Render aid and assist in cleaning the scene.", s.Send("goto callout", "tick"));
                s.EndsCleanly("VehicleInCanal");
            }
        }
    }
}

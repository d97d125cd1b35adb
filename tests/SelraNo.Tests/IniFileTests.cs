/*
 * Checks that IniFile writes keys into two sections of a new temporary file, replaces a key in
 * place and returns an empty string for a missing key or section.
 */
using System.IO;
using Xunit;

namespace SelraNo.Tests
{
    public class IniFileTests
    {
        [Fact]
        public void WritesReplacesAndReadsBackKeysInTwoSections()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            try
            {
                var ini = new IniFile(path);
                ini.IniWriteValue("Callouts", "BarFight", "true");
                ini.IniWriteValue("Keys", "EndCall", "End");
                ini.IniWriteValue("Callouts", "Escort", "false");
                // Overwriting BarFight must change its existing line rather than add a second one;
                // the exact file check below proves this.
                ini.IniWriteValue("Callouts", "BarFight", "false");
                Assert.Equal("false", ini.IniReadValue("Callouts", "BarFight"));
                Assert.Equal("false", ini.IniReadValue("Callouts", "Escort"));
                Assert.Equal("End", ini.IniReadValue("Keys", "EndCall"));
                Assert.Equal("", ini.IniReadValue("Keys", "ActionKey"));
                Assert.Equal("", ini.IniReadValue("Settings", "EndCall"));
                // Escort joins the existing Callouts section even though Keys was created before
                // it was written.
                Assert.Equal(new[] { "[Callouts]", "BarFight=false", "Escort=false", "[Keys]", "EndCall=End" }, File.ReadAllLines(path));
            }
            finally { File.Delete(path); }
        }
    }
}

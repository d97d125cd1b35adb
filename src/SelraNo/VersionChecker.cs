/*
 * Fetches the latest published version as plain text from a remote update endpoint and compares it
 * with Settings.PluginVersion. It reports the outcome through an in-game notification and console
 * lines, and returns true only when the download succeeded and the two texts differ.
 */
using Rage;
using System;
using System.Net;


namespace SelraNo
{
    class VersionChecker
    {
        public class PluginCheck
        {
            public static bool isUpdateAvailable()
            {
                string CurrentVersion = Settings.PluginVersion;

                Uri VersionURL = new Uri("https://www.lcpdfr.com/applications/downloadsng/interface/api.php?do=checkForUpdates&fileId=43310&textOnly=1");
                WebClient client = new WebClient();

                string DownloadedVersion = string.Empty;

                try
                {
                    // DownloadString blocks until the reply arrives or fails, and Trim drops
                    // surrounding whitespace such as a trailing newline. Only WebException is
                    // caught here, so any other exception reaches the caller.
                    DownloadedVersion = client.DownloadString(VersionURL).Trim();
                }
                catch (WebException)
                {
                    Game.DisplayNotification("commonmenu", "mp_alerttriangle", "~w~Obronix Warning", "~r~Failed to check for an update", "Please make sure you are ~y~connected~w~ to the internet or try to ~y~reload~w~ the plugin.");
                    Game.Console.Print("[WARNING]: Failed to check for an update for SelraNo.");
                    Game.Console.Print("[LOG]: Please make sure you are connected to the internet or try to reload the plugin.");
                    return false;
                }
                if (DownloadedVersion != Settings.PluginVersion)
                {
                    Game.DisplayNotification("commonmenu", "mp_alerttriangle", "~w~Obronix Warning", "~y~A new Update is available!", "Current Version: ~r~" + CurrentVersion + "~w~<br>New Version: ~o~" + DownloadedVersion + "<br>~r~Please update to the latest build!");
                    Game.Console.Print("[WARNING]: A new version of SelraNo is available! Update to the latest build or play on your own risk.");
                    Game.Console.Print("[LOG]: Current Version:  " + CurrentVersion);
                    Game.Console.Print("[LOG]: New Version:  " + DownloadedVersion);
                    return true;
                }
                else
                {
                    Game.Console.Print("[LOG]: You are on the most updated build of SelraNo and do not need to update.");
                    return false;
                }
            }
        }
    }
}

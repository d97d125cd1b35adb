/*
 * Runs a be-on-the-lookout callout for a wanted driver. Before it is shown, it picks a street
 * point near the player and plays the scanner alert. On acceptance it spawns a driver in a
 * randomly chosen vehicle there, sets it cruising and marks a yellow search-area blip. While the
 * player is 50 or more units away, Process moves that area every 40 seconds from a background
 * fiber; within 50 units it switches to the on-scene task. The updating and stillSearching fields
 * are shared with that fiber and decide whether a move may be scheduled and whether a pending one
 * still applies.
 */
using System;
using Rage;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using System.Drawing;
using System.Windows.Forms;
using LSPD_First_Response.Engine.Scripting.Entities;

namespace SelraNo.Callouts
{
    [CalloutInfo("VehicleBOLO", CalloutProbability.High)]
    public partial class VehicleBOLO : Callout
    {
        /// <summary>
        /// Controls Process: EnRoute until the player is within 50 units, then OnScene; in Fleeing
        /// the callout ends once the pursuit stops.
        /// </summary>
        private EVehicleBOLOState state;
        private Ped Person_01;
        private Vehicle Vehicle_01;
        /// <summary>
        /// Only read in the Fleeing check of Process.
        /// </summary>
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private Blip SuspectBlip;
        private Blip SearchArea;
        private Persona Person_01_Persona;
        private string Vehicle_01_Name;
        private int handle;
        private int calloutType;

        /// <summary>
        /// Picks one model name uniformly by index, so a name listed twice is twice as likely as
        /// one listed once.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] items = { "prairie", "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble", "elegy2", "double", "faggio", "bati2", "bagger", "sanchez", "blade", "chino", "dominator", "dominator3", "faction", "sentinel", "sabregt", "stalion", "rancherxl", "baller2", "granger", "gresley", "mesa", "seminole2", "seminole", "emperor2", "primo", "stanier", "rentalbus", "tourbus", "trash", "banshee", "alpha", "blista2", "blista3", "buffalo3", "comet5", "elegy2", "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2", "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder", "banshee2", "sultanrs", "xa21", "tractor2", "sadler", "glendale", "bison3", "camper", "journey", "minivan", "speedo2" };
            int index = _random.Next(0, items.Length);
            string name = items[index];
            return name;
        }

        public static string GetRandomMeleeWeapon()
        {
            string[] items = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            int index = _random.Next(0, items.Length);
            string name = items[index];
            return name;
        }

        public static string GetRandomWeapon()
        {
            string[] items = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            int index = _random.Next(0, items.Length);
            string name = items[index];
            return name;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Takes a point around the player using a 700-unit radius and moves it onto a street
            // position, which becomes both the callout position and the spawn point.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(700f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // The callout is only offered when the player is at least 100 units from the spawn
            // point.
            AddMinimumDistanceCheck(100f, SpawnPoint);
            CalloutMessage = "Vehicle BOLO";
            CalloutPosition = SpawnPoint;
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_TRAFFIC_ALERT IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            Vehicle_01_Name = GetUsableVehicle();
            Vehicle_01 = new Vehicle(Vehicle_01_Name, SpawnPoint);
            Vehicle_01.IsPersistent = true;
            // Seat -1 is the driver seat, so the suspect drives the vehicle.
            Person_01.WarpIntoVehicle(Vehicle_01, -1);
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Vehicle BOLO~w~", "Suspect with active warrant last seen driving around in area indicated. Vehicle description: " + Vehicle_01_Name + ".");

            if (!Person_01.Exists())
                return false;
            if (!Vehicle_01.Exists())
                return false;
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            // Sets the vehicle owner to the suspect's persona name, so checking the vehicle points
            // to the same person.
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);
            state = EVehicleBOLOState.EnRoute;

            // Centres the search area 50 units to the side and 25 ahead of the suspect, relative
            // to the suspect's facing, so it does not sit exactly on them.
            SearchArea = new Blip(Person_01.GetOffsetPosition(new Vector3(50f, 25f, 0f)), 20f);
            SearchArea.Alpha = 0.5f;
            SearchArea.Scale = 200f;
            SearchArea.Color = System.Drawing.Color.Yellow;
            SearchArea.EnableRoute(Color.Yellow);
            // Lets Process schedule the first search-area refresh.
            updating = 1;
            GetPedHeadshot();
            Game.DisplayHelp("Locate the suspect and preform a traffic stop on the reported vehicle and aprehend them.");

            int i;
            Random r = new Random();
            // Next(1, 10) returns 1 to 9, so each special driving style has a 1 in 9 chance; the
            // other 7 in 9 cruise at 30.
            i = r.Next(1, 10);
            if (i == 1)
            {
                Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 60f, (VehicleDrivingFlags)262710);
            }
            else if (i == 2)
            {
                Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 60f, (VehicleDrivingFlags)1);
            }
            else
            {
                Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30f, (VehicleDrivingFlags)1);
            }
            stillSearching = true;
            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();
            // The updating guard keeps a single refresh fiber pending; it is cleared before the
            // fiber starts.
            if (state == EVehicleBOLOState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) >= 50f && updating != 0)
            {
                updating = 0;
                GameFiber.StartNew(delegate ()
                {
                    // Sleeping inside the fiber delays only the refresh, not Process.
                    GameFiber.Sleep(40000);
                    // Once the player reaches the suspect or the callout ends, stillSearching is
                    // false, so a pending refresh skips moving the blip.
                    if (stillSearching)
                    {
                        if (SearchArea.Exists())
                        {
                            SearchArea.DisableRoute();
                            SearchArea.Position = Person_01.GetOffsetPosition(new Vector3(50f, 25f, 0f));
                            SearchArea.EnableRoute(Color.Yellow);
                        }
                        Game.DisplayHelp("Search area has been updated.");
                        GetPedHeadshot();
                    }
                    // Re-arms the refresh; while the state is no longer EnRoute, no new fiber
                    // starts.
                    updating = 1;
                });
            }
            if (state == EVehicleBOLOState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) < 50f)
            {
                state = EVehicleBOLOState.OnScene;
                // Stops further refreshes now that the player is on scene.
                updating = 0;
                stillSearching = false;
                StartSuspiciousPersonTask_01();
            }
            if (state == EVehicleBOLOState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            // Clears stillSearching after deleting the blips, so a fiber that wakes later does not
            // move the area or show the update help.
            base.End();
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }
            if (Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }
            if (SuspectBlip.Exists())
            {
                SuspectBlip.Delete();
            }
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }
            stillSearching = false;
            Game.DisplayHelp("Callout ended.");
        }
    }
}

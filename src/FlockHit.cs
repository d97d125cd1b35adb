/*
 * Runs a wanted-vehicle callout: before display it picks a street point about 700 units from the
 * player, and on acceptance it spawns a persistent driver in a random vehicle that drives off
 * while a yellow search-area blip is routed to. While en route, Process moves that area to follow
 * the driver every 40 seconds until the player comes within 50 units, then switches to OnScene and
 * calls StartSuspiciousPersonTask_01. The state field, the updating and stillSearching flags and
 * the spawned entities are shared by Process, a background fiber and End, which dismisses or
 * deletes whatever still exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using LSPD_First_Response.Engine.Scripting.Entities;

using Rage;
using Settings = SelraNo.Settings;

namespace SelraNo.Callouts
{
    [CalloutInfo("FlockHit", CalloutProbability.Always)]
    public partial class FlockHit : Callout
    {
        /// <summary>
        /// Stages of the callout; Process here acts only on EnRoute (search and arrival) and
        /// Fleeing (ending once the pursuit stops).
        /// </summary>
        private enum EFlockHitState
        {
            EnRoute, OnScene, Investigating, Cancelled, Traffic_Stop, Arrest, Fleeing, Frisking, 
        }

        /// <summary>
        /// Raw flag values cast to VehicleDrivingFlags for the two cruising styles chosen on
        /// acceptance.
        /// </summary>
        private const VehicleDrivingFlags RushedDriving = (VehicleDrivingFlags)262710;
        private const VehicleDrivingFlags NormalDriving = (VehicleDrivingFlags)1;

        private EFlockHitState state;
        private Ped Person_01;
        private Vehicle Vehicle_01;
        private LHandle Pursuit;  
        private int handle;
        private int calloutType;
        private Vector3 SpawnPoint;
        private Blip SuspectBlip;
        private Blip SearchArea;
        private Persona Person_01_Persona;
        /// <summary>
        /// Kept because the model name is shown to the player as the vehicle description in the
        /// dispatch notification.
        /// </summary>
        private string Vehicle_01_Name;

        public static string GetUsableVehicle()
        {
                  string[] vehicles = {
                "prairie", "rhapsody", "cogcabrio", "f620", "felon2",
                "sentinel", "rubble", "elegy2", "double", "faggio", "bati2", "bagger",
                "sanchez", "blade", "chino", "dominator", "dominator3", "faction",
                "sentinel", "sabregt", "stalion", "rancherxl", "baller2", "granger",
                "gresley", "mesa", "seminole2", "seminole", "emperor2", "primo",
                "stanier", "rentalbus", "tourbus", "trash", "banshee", "alpha",
                "blista2", "blista3", "buffalo3", "comet5", "elegy2", "elegy",
                "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2",
                "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder",
                "banshee2", "sultanrs", "xa21", "tractor2", "sadler",
                "glendale", "bison3", "camper", "journey", "minivan", "speedo2"
            };

                // Next's upper bound is exclusive, so every index is valid; picks are uniform by
                // position, so sentinel and elegy2, each listed twice, are twice as likely as any
                // other model.
                int elementIndex = _random.Next(0, vehicles.Length);
                string randomElement = vehicles[elementIndex];

                return randomElement;
        }

        public static string GetRandomMeleeWeapon()
        {
            string[] weapons = {
                "weapon_dagger", "weapon_bat", "weapon_bottle",
                "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete",
                "weapon_switchblade", "weapon_nightstick", "weapon_stungun"
            };

                // Same uniform pick as GetUsableVehicle, over ten entries.
                int elementIndex = _random.Next(0, weapons.Length);
                string randomElement = weapons[elementIndex];

                return randomElement;
        }

        public static string GetRandomWeapon()
        {
                string[] weapons = {
                    "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", 
                    "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg",
                    "weapon_stungun", "weapon_pumpshotgun", "weapon_musket",
                    "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle",
                    "weapon_mg"
                };

                // Same uniform pick, over thirteen entries.
                int elementIndex = _random.Next(0, weapons.Length);
                string randomElement = weapons[elementIndex];

                return randomElement;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Takes a random point roughly 700 units from the player and snaps it to the nearest
            // street position, so the callout always starts on a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(700));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // Asks LSPDFR to require the player to be at least 100 units from the spawn point for
            // the callout to be offered.
            AddMinimumDistanceCheck(100f, SpawnPoint);
            CalloutMessage = "Flock Alert: Wanted Vehicle";
            CalloutPosition = SpawnPoint;
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_TRAFFIC_ALERT IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            Person_01 = new Ped(SpawnPoint);
            // Returning false aborts acceptance when spawning fails, before any vehicle is
            // created.
            if (!Person_01.Exists()) return false;
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            Vehicle_01_Name = GetUsableVehicle();
            Vehicle_01 = new Vehicle(Vehicle_01_Name, SpawnPoint);
            if (!Vehicle_01.Exists()) return false;
            Vehicle_01.IsPersistent = true;
            // Seat index -1 is the driver's seat, so the ped drives the vehicle.
            Person_01.WarpIntoVehicle(Vehicle_01, -1);

            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~r~Flock Alert~w~", 
            $"Flock has reported a positive hit on a wanted vehicle. Vehicle description: {Vehicle_01_Name}.");


                Person_01_Persona = Functions.GetPersonaForPed(Person_01);
                // Registers the driver's persona name as the vehicle's owner, so a vehicle lookup
                // matches the driver.
                Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);   

            this.state = EFlockHitState.EnRoute;

                // The area is centred at a (50, 25) offset in the driver's own frame, so the
                // driver sits about 56 units (sqrt(50² + 25²)) from its centre rather than on it.
                SearchArea = new Blip(Person_01.GetOffsetPosition(new Vector3(50, 25, 0)), 20);
                SearchArea.Alpha = 0.5f;
                SearchArea.Scale = 200;
                SearchArea.Color = System.Drawing.Color.Yellow;
                SearchArea.EnableRoute(Color.Yellow);
                // Arms the periodic refresh that Process starts while the state is EnRoute.
                updating = 1;

                GetPedHeadshot();

                Game.DisplayHelp("Locate the suspect and preform a traffic stop on the reported vehicle and aprehend them.");

                Random rdn = new Random();
                // Next(1, 10) yields 1 to 9: a 1 in 9 chance of rushed driving at 60, 1 in 9 of
                // normal driving at 60, and 7 in 9 of normal driving at 30.
                int num = rdn.Next(1, 10);

                if (num == 1)
                {
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 60f, RushedDriving);
                }
                else if (num == 2)
                {
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 60f, NormalDriving);
                }
                else
                {
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30f, NormalDriving);
                }

                stillSearching = true;

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // updating works as a gate: it is cleared here so only one refresh fiber runs at a
            // time, and the fiber sets it back after its wait.
            if ((this.state == EFlockHitState.EnRoute) && (Game.LocalPlayer.Character.DistanceTo(Person_01) >= 50) && (updating != 0))
            {
                updating = 0;
                GameFiber.StartNew(delegate ()
                {
                    // Waits 40 seconds on its own fiber so the callout's Process loop is not
                    // blocked.
                    GameFiber.Sleep(40000);
                    // Skips the update if the player reached the scene or the callout ended during
                    // the wait.
                    if (stillSearching)
                    {
                        if (SearchArea.Exists())
                        {
                            SearchArea.DisableRoute();
                            // Re-centres the area on the driver's current position and heading
                            // with the same offset used on acceptance.
                            SearchArea.Position = Person_01.GetOffsetPosition(new Vector3(50, 25, 0));
                            SearchArea.EnableRoute(Color.Yellow);
                        }
                        Game.DisplayHelp("Search area has been updated.");
                        GetPedHeadshot();

                    }
                    // Re-arms the gate; once the state has left EnRoute the first check no longer
                    // passes, so no new fiber starts.
                    updating = 1;
                });
            }

            if ((this.state == EFlockHitState.EnRoute) && Game.LocalPlayer.Character.DistanceTo(Person_01) < 50)
            {
                state = EFlockHitState.OnScene;
                updating = 0;
                // Clearing stillSearching stops a fiber that is already sleeping from moving the
                // area after arrival.
                stillSearching = false;
                StartSuspiciousPersonTask_01();
            }

            if (state == EFlockHitState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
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
            // Cleanup runs after the base End, and each entity is tested with Exists before it is
            // dismissed or deleted.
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

/*
 * Runs an LSPD First Response callout in which the player meets a paramedic's ambulance and
 * follows it, sirens on, to a destination. OnBeforeCalloutDisplayed finds which of two region
 * centres is nearer the player and picks a destination from that region's table. It also picks a
 * street spawn point. OnCalloutAccepted spawns the ped and vehicle and routes the player to them.
 * Process then moves EEscortState from EnRoute through OnScene and Investigating to Arrived on
 * distance checks, with the driving legs started on separate GameFibers.
 */
using System;
using System.Drawing;
using Rage;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using LSPD_First_Response.Engine.Scripting.Entities;

namespace SelraNo.Callouts
{
    [CalloutInfo("Escort", (CalloutProbability)1)]
    public class Escort : Callout
    {
        /// <summary>
        /// Pairs a world position with an integer; when a table entry is picked, its position
        /// becomes the destination and its integer is copied into calloutType.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            public int value;

            public CustomItem(Vector3 pos, int val)
            {
                this.position = pos;
                this.value = val;
            }
        }

        private int updating = 0;
        /// <summary>
        /// Starts at float.MaxValue so the first region compared always becomes the running
        /// minimum.
        /// </summary>
        private float distancePicked = float.MaxValue;
        private int nearestRegion = 0;

        private EEscortState state;
        private Ped Person_01;
        private LHandle Pursuit;
        private Vehicle Vehicle_01;
        private Vector3 SpawnPoint;
        private Blip SuspectBlip1;
        private Blip SearchArea;
        Vector3 location;
        private Persona Person_01_Persona;

        private int calloutType = 0;


        private static Random _random = new Random();
        private static Random __random = new Random();
        private static Random randomLocation = new Random();

        /// <summary>
        /// Destinations used when region 0 is the nearer region.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[]
        {
            
            new CustomItem(new Vector3(296.84f, -1446.77f, 29.97f), 0),
            new CustomItem(new Vector3(-449.69f, -340.77f, 34.5f), 5),
            new CustomItem(new Vector3(294.46f, -603.84f, 43.31f), 0)
        };

        /// <summary>
        /// Destinations used when region 1 is the nearer region.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem(new Vector3(1841.25f, 3669.35f, 33.68f), 9),
            new CustomItem(new Vector3(-246.18f, 6329.88f, 32.43f), 1)
        };

        public static string GetRandomMeleeWeapon()
        {
            string[] weaponNames = new string[]
            {
                "weapon_dagger", "weapon_bat", "weapon_bottle",
                "weapon_crowbar", "weapon_hammer", "weapon_knife",
                "weapon_machete", "weapon_switchblade", "weapon_nightstick",
                "weapon_stungun"
            };

            // The upper bound of Next is exclusive, so index runs 0 to 9 and every name can be
            // returned.
            int index = _random.Next(0, weaponNames.Length);
            return weaponNames[index];
        }
        public static string GetRandomWeapon()
        {
            string[] weaponNames = new string[]
            {
                "weapon_combatpistol", "weapon_pistol", "weapon_pistol50",
                "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg",
                "weapon_stungun", "weapon_pumpshotgun", "weapon_musket",
                "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle",
                "weapon_mg"
            };

            int index = _random.Next(0, weaponNames.Length);
            return weaponNames[index];
        }
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 playerPos = Game.LocalPlayer.Character.Position;

            // Region definitions
            var regions = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f, -542.968f, 40.1534f)),
                Tuple.Create("North West San Andreas", new Vector3(226.254f, 2294.77f, 80.2983f))
            };

            // Find nearest region
            for (int i = 0; i < regions.Length; i++)
            {
                float dist = Vector3.Distance(playerPos, regions[i].Item2);
                // Strict less-than means a tie keeps the earlier region; a player 500 units from
                // the first centre and 2000 from the second ends with nearestRegion 0.
                if (dist < distancePicked)
                {
                    distancePicked = dist;
                    nearestRegion = i;

                }
            }

            string regionName = regions[nearestRegion].Item1;
            Vector3 regionCenter = regions[nearestRegion].Item2;
            if (nearestRegion == 0)
            {
                // Each of the three entries is equally likely; the Random is created fresh here
                // rather than using the static instances.
                var possibilities = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = possibilities.position;
                calloutType = possibilities.value;
            }
            else if (nearestRegion == 1)
            {
                var possibilities = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = possibilities.position;
                calloutType = possibilities.value;
            }
                // Spawn near the player
                SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));

            // The callout is not offered while the player is within 100 units of the spawn point.
            this.ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            this.AddMinimumDistanceCheck(100f, SpawnPoint);
            this.CalloutMessage = "Escort";
            this.CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition(
                "INSERT_04 ATTENTION_ALL_UNITS MEDICAL EMERGENCY IN_OR_ON_POSITION OUTRO_03",
                SpawnPoint
            );

            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            // BlockPermanentEvents keeps the paramedic from reacting to world events, so its later
            // driving task is not interrupted.
            Person_01 = new Ped("s_m_m_paramedic_01", SpawnPoint, 0f);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            // The ambulance is placed 3 units along the ped's forward offset, then the ped is
            // warped into seat -1, the driver's seat.
            Vehicle_01 = new Vehicle("ambulance", Person_01.GetOffsetPosition(new Vector3(0f, 3f, 0f)), 0f);
            Vehicle_01.IsPersistent = true;
            Person_01.WarpIntoVehicle(Vehicle_01, -1);

            Game.DisplayNotification(
                    "WEB_LOSSANTOSPOLICEDEPT",
                    "WEB_LOSSANTOSPOLICEDEPT",
                    "Dispatch",
                    "~y~Escort~w~",
                    $"FD requests an escort for an ambulance."
                );
            

            // If either entity failed to spawn, false is returned instead of the base result.
            if (!Person_01.Exists()) return false;
            if (!Vehicle_01.Exists()) return false;

            // A green blip with a GPS route leads the player to the paramedic during EnRoute.
            SuspectBlip1 = Person_01.AttachBlip();
            SuspectBlip1.Color = Color.Green;
            SuspectBlip1.IsRouteEnabled = true;

            state = EEscortState.EnRoute;

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // Switching to OnScene before starting the task makes this branch fire only once; the
            // task's fiber then sets Investigating.
            if (state == EEscortState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) < 50)
            {
                state = EEscortState.OnScene;
                StartEscortTask_01();
            }

            // Once the ambulance driver is within 10 units of the destination, the arrival task
            // runs.
            if (state == EEscortState.Investigating && Person_01.DistanceTo(location) < 10)
            {
                StartEscortTask_02();
            }

            if (state == EEscortState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // The end-call key from Settings ends the callout in any state.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            // Cleanup checks Exists first so entities that are already gone are skipped.
            base.End();

            if (Person_01.Exists()) Person_01.Dismiss();
            if (SuspectBlip1.Exists()) SuspectBlip1.Delete();
            if (SearchArea.Exists()) SearchArea.Delete();
            if (Vehicle_01.Exists()) Vehicle_01.Dismiss();

            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// On a new fiber, sets Investigating, drops the route to the paramedic, orders a drive to
        /// the destination at speed 20 with sirens on, and adds a translucent green area blip there
        /// with its own route for the player.
        /// </summary>
        public void StartEscortTask_01()
        {
            GameFiber.StartNew(delegate
            {
                state = EEscortState.Investigating;
                SuspectBlip1.IsRouteEnabled = false;
                Person_01.Tasks.DriveToPosition(location, 20, (VehicleDrivingFlags)262710);
                Vehicle_01.IsSirenOn = true;

                SearchArea = new Blip(location, 20);
                SearchArea.Alpha = 0.5f;
                SearchArea.Scale = 30;
                SearchArea.Color = Color.Green;
                SearchArea.EnableRoute(Color.Green);
            });
        }

        /// <summary>
        /// On a new fiber, marks Arrived, turns the siren off and ends the callout, which runs the
        /// cleanup in End.
        /// </summary>
        public void StartEscortTask_02()
        {
            GameFiber.StartNew(delegate
            {
                state = EEscortState.Arrived;
                Vehicle_01.IsSirenOn = false;
                this.End();
            });
        }
    }
}

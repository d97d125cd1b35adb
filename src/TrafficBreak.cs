/*
 * Runs a traffic-break callout. Before it is shown, it picks whichever of two region centres is
 * nearest the player, takes a random start/end pair and heading from that region's table, and
 * loads a matching police car and officer model. On acceptance it spawns two parked vehicles with
 * drivers at the end point, chosen by a 1–7 roll, and adds a progress bar. Process then moves a
 * small state machine: reaching the start point routes the player to the scene, and reaching the
 * scene routes them back and counts one loop. The third loop ends the callout, and End dismisses
 * the spawned peds and vehicles and removes the blips and bar.
 */
using System;
using System.Drawing;
using System.Threading;
using LSPD_First_Response.Engine.Scripting.Entities;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using RAGENativeUI.Elements;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPDFR under this name at low callout probability.
    /// </summary>
    [CalloutInfo("TrafficBreak", CalloutProbability.Low)]
    public class TrafficBreak : Callout
    {
        /// <summary>
        /// One candidate scene: the point the player must reach first, the hazard point where the
        /// vehicles spawn, and the heading those vehicles are given.
        /// </summary>
        public class CustomItem
        {
            public Vector3 positionStart;
            public Vector3 positionEnd;
            public float value;

            public CustomItem(Vector3 pos1, Vector3 pos2, float val)
            {
                positionStart = pos1;
                positionEnd = pos2;
                value = val;
            }
        }

        /// <summary>
        /// Shared by the three static pickers below, so their picks come from one sequence.
        /// </summary>
        private static Random _random = new Random();

        /// <summary>
        /// Returns a uniformly chosen model name from the list. Names that appear twice, such as
        /// "sentinel" and "elegy2", are twice as likely as the others.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] arrVeh = new string[65]
            {
                "prairie",
                "rhapsody",
                "cogcabrio",
                "f620",
                "felon2",
                "sentinel",
                "rubble",
                "elegy2",
                "double",
                "faggio",
                "bati2",
                "bagger",
                "sanchez",
                "blade",
                "chino",
                "dominator",
                "dominator3",
                "faction",
                "sentinel",
                "sabregt",
                "stalion",
                "rancherxl",
                "baller2",
                "granger",
                "gresley",
                "mesa",
                "seminole2",
                "seminole",
                "emperor2",
                "primo",
                "stanier",
                "rentalbus",
                "tourbus",
                "trash",
                "banshee",
                "alpha",
                "blista2",
                "blista3",
                "buffalo3",
                "comet5",
                "elegy2",
                "elegy",
                "flashgt",
                "gb200",
                "kuruma",
                "schlagen",
                "sugoi",
                "futo2",
                "euros",
                "remus",
                "sultan3",
                "cheetah2",
                "stromberg",
                "adder",
                "banshee2",
                "sultanrs",
                "xa21",
                "tractor2",
                "sadler",
                "glendale",
                "bison3",
                "camper",
                "journey",
                "minivan",
                "speedo2"
            };
            // Next's upper bound is exclusive, so num runs from 0 to Length - 1 and always indexes
            // inside the array.
            int num = _random.Next(0, arrVeh.Length);
            return arrVeh[num];
        }

        /// <summary>
        /// Picks one of 16 weapon names with equal chance, drawing on the same shared generator.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] arrVeh = new string[16]
            {
                "weapon_combatpistol",
                "weapon_pistol",
                "weapon_pistol50",
                "weapon_marksmanpistol",
                "weapon_doubleaction",
                "weapon_microsmg",
                "weapon_machete",
                "weapon_switchblade",
                "weapon_nightstick",
                "weapon_stungun",
                "weapon_pumpshotgun",
                "weapon_musket",
                "weapon_dbshotgun",
                "weapon_compactrifle",
                "weapon_tacticalrifle",
                "weapon_mg"
            };
            int num = _random.Next(0, arrVeh.Length);
            return arrVeh[num];
        }

        /// <summary>
        /// Picks one of 10 melee or non-firearm weapon names with equal chance.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] arrVeh = new string[10]
            {
                "weapon_dagger",
                "weapon_bat",
                "weapon_bottle",
                "weapon_crowbar",
                "weapon_hammer",
                "weapon_knife",
                "weapon_machete",
                "weapon_switchblade",
                "weapon_nightstick",
                "weapon_stungun"
            };
            int num = _random.Next(0, arrVeh.Length);
            return arrVeh[num];
        }

        /// <summary>
        /// Scene table used when the player is nearest region 0, the Los Santos centre.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[4]
        {
            new CustomItem(new Vector3(-456.389f, -499.976f, 24.9907f),
                new Vector3(-1015.73f, -563.368f, 18.0674f), 115.959f),
            new CustomItem(new Vector3(650.835f, -595.622f, 35.647f), new Vector3(872.016f, -738.333f, 41.5812f),
                226.95f),
            new CustomItem(new Vector3(584.416f, -1186.18f, 41.3473f), new Vector3(191.829f, -1192.28f, 37.8415f),
                91.8735f),
            new CustomItem(new Vector3(874.335f, 162.214f, 73.6762f), new Vector3(657.029f, -209.237f, 44.4011f),
                150.622f)
        };

        /// <summary>
        /// Scene table used when the player is nearest region 1, the northern centre.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[4]
        {
            new CustomItem(new Vector3(1556.44f, 961.54f, 78.0072f), new Vector3(1138.15f, 445.746f, 82.8456f),
                135.348f),
            new CustomItem(new Vector3(2036.59f, 2581.41f, 53.9396f), new Vector3(2401.49f, 2890.19f, 39.9235f),
                309.017f),
            new CustomItem(new Vector3(2770.38f, 3382.01f, 55.7483f), new Vector3(2582.91f, 3086.37f, 45.8528f),
                132.356f),
            new CustomItem(new Vector3(2615.03f, 5081.16f, 44.4876f), new Vector3(2780.94f, 4374.81f, 49.0877f),
                194.663f)
        };

        /// <summary>
        /// Current stage of the callout; Process reads it on every tick to decide which arrival
        /// check applies.
        /// </summary>
        private ETrafficReportState state;
        private Ped Person_01;
        private Ped Person_02;
        private LHandle Pursuit;
        private Vehicle Vehicle_01;
        private Vehicle Vehicle_02;
        private Vector3 SpawnPoint;
        private Vector3 VehicleSpawnPoint;
        private Blip tempBlip_01;
        private Blip SearchArea;
        /// <summary>
        /// Starts at float.MaxValue so the first region's distance always replaces it.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the regions array in OnBeforeCalloutDisplayed; it stays 0 unless region 1 is
        /// strictly closer.
        /// </summary>
        private int nearestRegion = 0;
        private int calloutType = 0;
        private static Random randomLocation = new Random();
        private Vector3 location1;
        private Vector3 location2;
        private float vehicleHeading;
        private Persona Person_01_Persona;
        private Model CopCarModel;
        private Model CopPedModel;
        /// <summary>
        /// Number of completed hazard passes; the third ends the callout.
        /// </summary>
        private int loops;
        private TimerBarPool timerBarPool;
        private BarTimerBar progressTimerBar;

        /// <summary>
        /// Chooses the scene and loads models before the callout is offered, so the models are
        /// ready when OnCalloutAccepted spawns entities.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 position = Game.LocalPlayer.Character.Position;
            Tuple<string, Vector3>[] regions = new Tuple<string, Vector3>[2]
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f, -542.968f, 40.1534f)),
                Tuple.Create("North West San Andreas", new Vector3(226.254f, 2294.77f, 80.2983f))
            };
            // Keeps the smallest distance. For example, a player at 300 units from region 0 and
            // 2000 from region 1 keeps nearestRegion 0, and a tie also stays on 0 because the
            // comparison is strict.
            for (int index = 0; index < regions.Length; ++index)
            {
                float num = Vector3.Distance(position, regions[index].Item2);
                if ((double)num < (double)distancePicked)
                {
                    distancePicked = num;
                    nearestRegion = index;
                }
            }

            if (this.nearestRegion == 0)
            {
                // Picks a random scene from this region's table; each of the four entries is
                // equally likely.
                CustomItem customItem = possibleLocations_01[new Random().Next(this.possibleLocations_01.Length)];
                location1 = customItem.positionStart;
                location2 = customItem.positionEnd;
                vehicleHeading = customItem.value;
                // Settings entries are cast to uint and used as a model hash, taking a random city
                // police car.
                CopCarModel =
                    (Model) (uint) Settings.CityPoliceVehicle[Settings.rnd.Next(Settings.CityPoliceVehicle.Count)];
                // Blocks until the model is streamed in, so the later new Vehicle and new Ped
                // calls do not wait on a missing model.
                CopCarModel.LoadAndWait();
                CopPedModel = (Model) (uint) Settings.CityPolicePed[Settings.rnd.Next(Settings.CityPolicePed.Count)];
                CopPedModel.LoadAndWait();
            }
            else if (this.nearestRegion == 1)
            {
                CustomItem customItem = possibleLocations_02[new Random().Next(this.possibleLocations_02.Length)];
                location1 = customItem.positionStart;
                location2 = customItem.positionEnd;
                vehicleHeading = customItem.value;
                // County lists are used here in place of the city ones, so the vehicle and officer
                // match the rural region.
                CopCarModel =
                    (Model) (uint) Settings.CountyPoliceVehicle[Settings.rnd.Next(Settings.CountyPoliceVehicle.Count)];
                CopCarModel.LoadAndWait();
                CopPedModel = (Model) (uint) Settings.CountyPolicePed[Settings.rnd.Next(Settings.CountyPolicePed.Count)];
                CopPedModel.LoadAndWait();
            }

            // The player starts at the scene's start point, while the vehicles go to its end
            // point.
            SpawnPoint = location1;
            VehicleSpawnPoint = location2;
            // Shows a 45-unit area blip while the callout is being offered.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // LSPDFR skips the callout when the player is already within 150 units of the start
            // point.
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "Traffic Break";
            CalloutPosition = SpawnPoint;
            Functions.PlayScannerAudioUsingPosition(
                "INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT CRIME_TRAFFIC_ALERT IN_OR_ON_POSITION OUTRO_03",
                SpawnPoint);
            // The base result decides whether the callout is actually displayed.
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch",
                "~y~Traffic Break~w~", "Respond to the scene and conduct a traffic break.");
            // Large translucent orange area at the start point with GPS routing, so the player
            // first drives to the start of the break.
            SearchArea = new Blip(SpawnPoint, 20f) {Alpha = 0.5f, Scale = 30f, Color = Color.Orange};
            SearchArea.EnableRoute(Color.Orange);
            // Next(1, 8) yields 1 to 7. Rolls 1–4 each pick a specific scene (1/7 each), and 5–7
            // fall through to the default police scene (3/7).
            int roll = new Random().Next(1, 8);
            if (roll == 1)
            {
                calloutType = 1;
                // Fire truck parked at the hazard point; persistence keeps it from being cleaned
                // up by the game while the callout runs.
                Vehicle_01 = new Vehicle((Model) "firetruk", VehicleSpawnPoint, vehicleHeading) {IsPersistent = true};
                // Ambulance placed 8 units ahead of the first vehicle with the same heading, so
                // the two line up along the road.
                Vehicle_02 = new Vehicle((Model) "ambulance", Vehicle_01.GetOffsetPositionFront(8f), vehicleHeading)
                    {IsPersistent = true};
                // The officer model is spawned beside the vehicle, then warped into seat -1, the
                // driver's seat.
                Person_01 = new Ped(CopPedModel, Vehicle_01.GetOffsetPositionRight(-1.5f), 0.0f)
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_01.WarpIntoVehicle(Vehicle_01, -1);
                // This Ped constructor takes no model, so the second driver is a random ped,
                // placed near the first and then warped into the second vehicle's driver seat.
                Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0.0f)))
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_02.WarpIntoVehicle(Vehicle_02, -1);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                // If any spawn failed, returning false rejects the acceptance before blips or the
                // progress bar are created.
                if (!Person_01.Exists() || !Person_02.Exists() || !Vehicle_01.Exists() || !Vehicle_02.Exists())
                    return false;
                state = ETrafficReportState.EnRoute;
                // A green blip on the first driver marks the hazard; its route stays off until the
                // player reaches the start point.
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = Color.Green;
                tempBlip_01.IsRouteEnabled = false;
            }
            else if (roll == 2)
            {
                calloutType = 2;
                Vehicle_01 = new Vehicle((Model) "utillitruck3", VehicleSpawnPoint, vehicleHeading)
                    {IsPersistent = true};
                Vehicle_02 = new Vehicle((Model) "utillitruck", Vehicle_01.GetOffsetPositionFront(8f), vehicleHeading)
                    {IsPersistent = true};
                Person_01 = new Ped(CopPedModel, Vehicle_01.GetOffsetPositionRight(-1.5f), 0.0f)
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_01.WarpIntoVehicle(Vehicle_01, -1);
                Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0.0f)))
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_02.WarpIntoVehicle(Vehicle_02, -1);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                if (!Person_01.Exists() || !Person_02.Exists() || !Vehicle_01.Exists() || !Vehicle_02.Exists())
                    return false;
                state = ETrafficReportState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = Color.Green;
                tempBlip_01.IsRouteEnabled = false;
            }
            else if (roll == 3)
            {
                calloutType = 3;
                Vehicle_01 = new Vehicle((Model) "boxville", VehicleSpawnPoint, vehicleHeading) {IsPersistent = true};
                Vehicle_02 = new Vehicle((Model) "boxville", Vehicle_01.GetOffsetPositionFront(8f), vehicleHeading)
                    {IsPersistent = true};
                Person_01 = new Ped(CopPedModel, Vehicle_01.GetOffsetPositionRight(-1.5f), 0.0f)
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_01.WarpIntoVehicle(Vehicle_01, -1);
                Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0.0f)))
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_02.WarpIntoVehicle(Vehicle_02, -1);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                if (!Person_01.Exists() || !Person_02.Exists() || !Vehicle_01.Exists() || !Vehicle_02.Exists())
                    return false;
                state = ETrafficReportState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = Color.Green;
                tempBlip_01.IsRouteEnabled = false;
            }
            else if (roll == 4)
            {
                calloutType = 4;
                // A random civilian vehicle from GetUsableVehicle sits behind a flatbed.
                Vehicle_01 = new Vehicle((Model) GetUsableVehicle(), VehicleSpawnPoint, vehicleHeading)
                    {IsPersistent = true};
                Vehicle_02 = new Vehicle((Model) "flatbed", Vehicle_01.GetOffsetPositionFront(8f), vehicleHeading)
                    {IsPersistent = true};
                Person_01 = new Ped(CopPedModel, Vehicle_01.GetOffsetPositionRight(-1.5f), 0.0f)
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_01.WarpIntoVehicle(Vehicle_01, -1);
                Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0.0f)))
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_02.WarpIntoVehicle(Vehicle_02, -1);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                if (!Person_01.Exists() || !Person_02.Exists() || !Vehicle_01.Exists() || !Vehicle_02.Exists())
                    return false;
                state = ETrafficReportState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = Color.Green;
                tempBlip_01.IsRouteEnabled = false;
            }
            else
            {
                // Rolls 5–7: a police car from the region's model list leads, with a random
                // civilian vehicle ahead of it.
                calloutType = 0;
                Vehicle_01 = new Vehicle(CopCarModel, VehicleSpawnPoint, vehicleHeading) {IsPersistent = true};
                Vehicle_02 = new Vehicle((Model) GetUsableVehicle(), Vehicle_01.GetOffsetPositionFront(8f),
                    vehicleHeading) {IsPersistent = true};
                Person_01 = new Ped(CopPedModel, Vehicle_01.GetOffsetPositionRight(-1.5f), 0.0f)
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_01.WarpIntoVehicle(Vehicle_01, -1);
                Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0.0f)))
                    {IsPersistent = true, BlockPermanentEvents = true};
                Person_02.WarpIntoVehicle(Vehicle_02, -1);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                if (!Person_01.Exists() || !Person_02.Exists() || !Vehicle_01.Exists() || !Vehicle_02.Exists())
                    return false;
                state = ETrafficReportState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                // The police scene uses a light-blue blip where the other scenes use green.
                tempBlip_01.Color = Color.LightBlue;
                tempBlip_01.IsRouteEnabled = false;
            }

            // Resets the pass count for this run of the callout.
            loops = 0;
            timerBarPool = new TimerBarPool();
            progressTimerBar = new BarTimerBar("Progress");
            timerBarPool.Add(progressTimerBar);
            // Starts at 0.1. Each pass adds 0.3, so after three passes the bar reads 0.1 + 0.9 =
            // 1.0, matching the loop limit.
            progressTimerBar.Percentage = 0.1f;
            // Set again here so the state is EnRoute whichever branch above ran.
            state = ETrafficReportState.EnRoute;
            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            // The bar pool must be drawn on every tick to stay on screen.
            timerBarPool.Draw();
            base.Process();
            // First leg: arriving within 40 units of the start point switches to Working1. The
            // state changes before the helper is called, so later ticks do not fire it again.
            if (state == ETrafficReportState.EnRoute && (double) Game.LocalPlayer.Character.DistanceTo(SpawnPoint) <= 40.0)
            {
                state = ETrafficReportState.Working1;
                StartTrafficStopBackupRequest_01();
            }

            // Second leg: only in Working1, arriving within 40 units of the hazard counts a pass.
            if (state == ETrafficReportState.Working1 &&
                (double) Game.LocalPlayer.Character.DistanceTo(VehicleSpawnPoint) <= 40.0)
            {
                // Going back to EnRoute makes the next arrival at the start point begin another
                // pass, which produces the repeated loop.
                state = ETrafficReportState.EnRoute;
                StartTrafficStopBackupRequest_02();
            }

            // In the Fleeing state, the callout ends once LSPDFR reports the pursuit is no longer
            // running.
            if (state == ETrafficReportState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
                End();
            // The configured end key ends the callout on any tick.
            if (!Game.IsKeyDown(Settings.EndCall))
                return;
            End();
        }

        public override void End()
        {
            // The base callout ends first, then each entity is released only if it still exists.
            base.End();
            // Dismiss releases the peds and vehicles back to the game rather than deleting them
            // outright.
            if (Person_01.Exists())
                Person_01.Dismiss();
            if (Person_02.Exists())
                Person_02.Dismiss();
            if (Vehicle_01.Exists())
                Vehicle_01.Dismiss();
            if (Vehicle_02.Exists())
                Vehicle_02.Dismiss();
            if (tempBlip_01.Exists())
                tempBlip_01.Delete();
            if (SearchArea.Exists())
                SearchArea.Delete();
            // Guarded because the pool is created only at the end of OnCalloutAccepted.
            if (timerBarPool != null)
                timerBarPool.Clear();
            Game.DisplayHelp("Callout ended.");
        }

        public void StartTrafficStopBackupRequest_01()
        {
            // Runs on a new GameFiber, so the blip and notification changes happen outside the
            // current Process tick.
            GameFiber.StartNew((ThreadStart) (() =>
            {
                // Routes the player from the start point to the hazard blip and drops the route
                // back to the start area.
                tempBlip_01.IsRouteEnabled = true;
                SearchArea.DisableRoute();
                // The notification tells the player to return to the start via the off ramp and
                // repeat the break.
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch",
                    "~y~Traffic Break~w~", "Slow down traffic for the hazard ahead. Once you reach the hazard, get back on the highway using the off ramp and repeat the traffic break.");
            }));
        }

        public void StartTrafficStopBackupRequest_02()
        {
            GameFiber.StartNew((ThreadStart) (() =>
            {
                // Reverses the previous helper: turns off the route to the hazard and routes the
                // player back to the start area for the next pass.
                tempBlip_01.IsRouteEnabled = false;
                SearchArea.EnableRoute(Color.Orange);
                ++loops;
                progressTimerBar.Percentage += 0.3f;
                // Fewer than three passes means the callout continues. The third pass shows the
                // completion notice and ends the callout from this fiber.
                if (loops < 3)
                    return;
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch",
                    "~y~Traffic Break~w~", "Hazard has been removed, return to patrol.");
                End();
            }));
        }
    }
}

/*
 * Runs one traffic-control scene as a callout. Before the offer is shown, it finds which of two
 * scout points is nearer the player, picks a roadside spot and heading from that region's table,
 * and loads that region's police car and officer models. On acceptance it spawns a pair of
 * vehicles with a driver in each, in one of five layouts, and routes the player to them with a
 * blip. When the player comes within 30 units, a separate fiber plays the crew's arrival actions
 * and sets controlProgress. That starts a countdown fiber that drives the progress bar drawn in
 * Process and ends the callout when the bar empties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using LSPD_First_Response.Engine.Scripting.Entities;
using RAGENativeUI;
using RAGENativeUI.Elements;
using Rage;
using Rage.Native;
using Functions = LSPD_First_Response.Mod.API.Functions;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with the callout system under this name and at medium selection
    /// probability.
    /// </summary>
    [CalloutInfo("TrafficControl", CalloutProbability.Medium)]
    public class TrafficControl : Callout
    {
        /// <summary>
        /// The scene moves from EnRoute to Working1 when the player comes within 30 units; Process
        /// uses the value so that arrival handling runs only once.
        /// </summary>
        ETrafficControlState state;
        Ped Person_01;
        Ped Person_02;
        LHandle Pursuit;
        Vehicle Vehicle_01;

        Vehicle Vehicle_02;
        Vector3 SpawnPoint;
        Blip tempBlip_01;
        Vector3 location;
        Vector3 suspectDoorWindow;
        float vehicleHeading;

        /// <summary>
        /// Holds the smallest scout-point distance found so far; it starts at float.MaxValue so the
        /// first region checked always wins the first comparison.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the regions array in OnBeforeCalloutDisplayed: 0 selects the city table and
        /// city models, 1 selects the county table and county models.
        /// </summary>
        private int nearestRegion = 0;
        /// <summary>
        /// A single static generator shared by the three random pickers, so calls made close
        /// together draw from one sequence.
        /// </summary>
        private static Random _random = new Random();
        private static Random randomLocation = new Random();
        /// <summary>
        /// Picks the spawn layout and, later, the arrival actions: 0 police, 1 fire and ambulance,
        /// 2 utility trucks, 3 random car with flatbed, 4 two box trucks.
        /// </summary>
        private int calloutType = 0;
        Persona Person_01_Persona;
        /// <summary>
        /// Both models are chosen and loaded before the callout is shown, but only layout 0 spawns
        /// them.
        /// </summary>
        Model CopCarModel;
        Model CopPedModel;

        /// <summary>
        /// Set to 1 by the arrival fiber once every crew action has finished; the countdown in
        /// ProcessTimerBar waits for this value.
        /// </summary>
        private int controlProgress = 0;

        /// <summary>
        /// The vehicle the player was in when they arrived; DeleteVehicle_01 refuses to delete it.
        /// </summary>
        Vehicle playerVehicle;

        /// <summary>
        /// Spots for the city region; each entry pairs a road position with the heading used for
        /// both spawned vehicles.
        /// </summary>
        TrafficControl.CustomItem[] possibleLocations_01 = new TrafficControl.CustomItem[]
        {
            //SE LS
            new TrafficControl.CustomItem(new Vector3(-853.4640f,-2034.4500f,27.3764f), 236.0360f),
            new TrafficControl.CustomItem(new Vector3(-682.8560f,-2149.7600f,46.2714f), 235.5070f),
            new TrafficControl.CustomItem(new Vector3(-446.5100f,-2289.8800f,62.7901f), 56.5644f),

            new TrafficControl.CustomItem(new Vector3(537.5540f,-2682.2600f,36.6894f), 278.9060f),
            new TrafficControl.CustomItem(new Vector3(719.9700f,-2643.0700f,50.9774f), 278.7420f),
            new TrafficControl.CustomItem(new Vector3(869.9480f,-2602.9100f,51.0602f), 98.4463f),

            new TrafficControl.CustomItem(new Vector3(1179.4900f,-1908.3800f,34.8293f), 24.1529f),
            new TrafficControl.CustomItem(new Vector3(1100.8800f,-1782.3700f,28.7935f), 198.3130f),
            new TrafficControl.CustomItem(new Vector3(1125.4400f,-1249.5100f,39.0243f), 310.8260f),

            new TrafficControl.CustomItem(new Vector3(1067.4700f,-1179.8300f,55.4265f), 93.0742f),
            new TrafficControl.CustomItem(new Vector3(467.0670f,-1194.3000f,41.2143f), 86.9573f),
            new TrafficControl.CustomItem(new Vector3(-391.529f,-1260.540f,36.7709f), 0.900089f),

            new TrafficControl.CustomItem(new Vector3(-400.910f,-689.804f,36.8741f), 358.4060f),
            new TrafficControl.CustomItem(new Vector3(-275.438f,-509.482f,25.0857f), 90.3920f),
            new TrafficControl.CustomItem(new Vector3(-603.258f,-496.618f,24.9900f), 88.994f),

            new TrafficControl.CustomItem(new Vector3(-1199.48f,-615.230f,25.6025f), 39.0388f)

        };

        /// <summary>
        /// Spots for the county region, in the same position and heading form as the city table.
        /// </summary>
        TrafficControl.CustomItem[] possibleLocations_02 = new TrafficControl.CustomItem[]
        {

            new TrafficControl.CustomItem(new Vector3(2078.9300f,-623.4310f,95.1569f), 309.4330f),
            new TrafficControl.CustomItem(new Vector3(2306.7500f,1145.3100f,78.1291f), 40.8666f),

            new TrafficControl.CustomItem(new Vector3(1951.5900f,2492.8700f,54.2398f), 325.4290f),
            new TrafficControl.CustomItem(new Vector3(1916.5500f,2509.4900f,54.2367f), 141.7520f),

            new TrafficControl.CustomItem(new Vector3(2766.5600f,3320.5100f,55.7775f), 333.8030f),
            new TrafficControl.CustomItem(new Vector3(2919.3000f,3956.6100f,51.4461f), 185.2510f),

            new TrafficControl.CustomItem(new Vector3(-1532.0600f,4971.5700f,61.9376f), 138.1690f),
            new TrafficControl.CustomItem(new Vector3(-1804.4200f,4717.3800f,56.6810f), 133.7450f),
            new TrafficControl.CustomItem(new Vector3(-1929.5600f,4579.5400f,56.7273f), 316.6060f),

            new TrafficControl.CustomItem(new Vector3(-2340.0200f,4080.3700f,32.4312f), 166.1210f),
            new TrafficControl.CustomItem(new Vector3(-2639.8700f,2787.5100f,16.3422f), 171.4240f),
            new TrafficControl.CustomItem(new Vector3(-2670.3800f,2526.0500f,16.3318f), 350.2700f),

            new TrafficControl.CustomItem(new Vector3(1653.8600f,1243.5700f,84.896f), 166.051f),
        };

        /// <summary>
        /// Returns a model name chosen uniformly from the array. Names listed twice, such as
        /// "sentinel" and "elegy2", are twice as likely to come up.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] strArray = new string[] { "prairie", "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble", "elegy2", "double", "faggio", "bati2", "bagger", "sanchez", "blade", "chino", "dominator", "dominator3", "faction", "sentinel", "sabregt", "stalion", "rancherxl", "baller2", "granger", "gresley", "mesa", "seminole2", "seminole", "emperor2", "primo", "stanier", "rentalbus", "tourbus", "trash", "banshee", "alpha", "blista2", "blista3", "buffalo3", "comet5", "elegy2", "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2", "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder", "banshee2", "sultanrs", "xa21", "tractor2", "sadler", "glendale", "bison3", "camper", "journey", "minivan", "speedo2" };
            // Next(0, Length) has an exclusive upper bound, so the index always falls within the
            // array.
            int num = _random.Next(0, strArray.Length);

            string returnValue = strArray[num];
            return returnValue;
        }

        /// <summary>
        /// Returns a weapon name chosen uniformly from this list, using the same shared generator.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons = new string[] { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            int num = _random.Next(0, weapons.Length);

            string returnValue = weapons[num];
            return returnValue;
        }

        /// <summary>
        /// Returns a melee weapon name chosen uniformly from this list.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] meleeWeapons = new string[] { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            int num = _random.Next(0, meleeWeapons.Length);

            string returnValue = meleeWeapons[num];
            return returnValue;
        }

        /// <summary>
        /// Picks the region, the spot and the models, and sets up the offer. The models are loaded
        /// here so that spawning on acceptance does not have to wait for them.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            var playerPos = Game.LocalPlayer.Character.Position;
            var regions = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f,-542.968f,40.1534f)),  //South East Los Santos Scout Position
                Tuple.Create("North West San Andreas", new Vector3(226.254f,2294.77f,80.2983f))  //North West San Andreas Scout Position
            };

            string regionName;
            Vector3 region;
            // Keeps the index of the nearer scout point. Example: with the player at the origin,
            // the first point is about 547 units away and the second about 2307, so nearestRegion
            // stays 0.
            for (int i = 0; i < regions.Length; i++)
            {
                var dis = Vector3.Distance(playerPos, regions[i].Item2);
                if (dis < distancePicked)
                {
                    distancePicked = (float)dis;
                    nearestRegion = i;
                }
            }
            regionName = regions[nearestRegion].Item1;
            region = regions[nearestRegion].Item2;

            // Both branches do the same work on different tables: a random spot gives location and
            // vehicleHeading, and a random entry from the matching Settings lists is cast to uint
            // and loaded as a model hash.
            if (nearestRegion == 0) // South East Los Santos jurisdiction
            {
                var points = possibleLocations_01;
                // A fresh Random is used here, separate from the static _random.
                var index = new System.Random().Next(points.Length);
                TrafficControl.CustomItem item = points[index];
                location = item.position;
                vehicleHeading = item.value;
                CopCarModel = new Model((uint)Settings.CityPoliceVehicle[Settings.rnd.Next(Settings.CityPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();
                CopPedModel = new Model((uint)Settings.CityPolicePed[Settings.rnd.Next(Settings.CityPolicePed.Count)]);
                CopPedModel.LoadAndWait();
            }
            else if (nearestRegion == 1) // North West San Andreas jurisdiction
            {
                var points = possibleLocations_02;
                var index = new System.Random().Next(points.Length);
                TrafficControl.CustomItem item = points[index];
                location = item.position;
                vehicleHeading = item.value;
                CopCarModel = new Model((uint)Settings.CountyPoliceVehicle[Settings.rnd.Next(Settings.CountyPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();
                CopPedModel = new Model((uint)Settings.CountyPolicePed[Settings.rnd.Next(Settings.CountyPolicePed.Count)]);
                CopPedModel.LoadAndWait();
            }

            SpawnPoint = location;

            // Shows a 45-unit area blip around the spot while the offer is pending.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // Stops the callout being offered when the player is already closer than 150 units to
            // the spot.
            AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage = "Traffic Control";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT CRIME_TRAFFIC_ALERT IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Rolls the layout, spawns two persistent vehicles nose to tail with a driver in each, and
        /// routes the player to them. It then starts the progress bar and its countdown fiber.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Traffic Control~w~", "Respond to the scene and assist in traffic control.");
            // The upper bound is exclusive, so num is 1 to 7. Values 1 to 4 pick the special
            // layouts; 5, 6 and 7 all fall through to the police layout, so police comes up 3
            // times in 7.
            int num = new System.Random().Next(1, 8);
            // Fire Truck
            if (num == 1)
            {
                calloutType = 1;
                // Setting IsPersistent keeps the game from removing the entity on its own before
                // End dismisses it.
                Vehicle_01 = new Vehicle("firetruk", SpawnPoint, vehicleHeading);
                Vehicle_01.IsPersistent = true;

                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, 1000);

                // The second vehicle is placed 12 units ahead of the first along the same heading,
                // so the pair lines up along the lane.
                Vehicle_02 = new Vehicle("ambulance", Vehicle_01.GetOffsetPositionFront(12f), vehicleHeading);
                Vehicle_02.IsPersistent = true;
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, 1000);

                // A point 1.5 units to the left of Vehicle_02. Crew members in layouts 0, 1 and 3
                // walk here on arrival.
                suspectDoorWindow = Vehicle_02.GetOffsetPositionRight(- 1.5f);

                // The spawn position matters little because the ped is warped into the driver seat
                // (index -1) right away. BlockPermanentEvents stops ambient events from changing
                // its behaviour.
                Person_01 = new Ped("s_m_y_fireman_01", Vehicle_01.GetOffsetPositionRight(- 1.5f),0f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;
                // Person_01 always drives Vehicle_01 and Person_02 always drives Vehicle_02; the
                // arrival fiber relies on this pairing.
                Person_01.WarpIntoVehicle(Vehicle_01, -1);

                Person_02 = new Ped("s_m_y_fireman_01", Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 20f);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
                Person_02.WarpIntoVehicle(Vehicle_02, -1);

                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);

                // If any spawn failed, acceptance returns false before the blip, the timer bar or
                // the countdown fiber is created.
                if (!Person_01.Exists())
                    return false;
                if (!Person_02.Exists())
                    return false;
                if (!Vehicle_01.Exists())
                    return false;
                if (!Vehicle_02.Exists())
                    return false;

                // A green blip with a route marks a civilian scene; the route is switched off on
                // arrival.
                state = ETrafficControlState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = System.Drawing.Color.Green;
                tempBlip_01.IsRouteEnabled = true;
            }

            // Utility Truck Only
            else if (num == 2)
            {
                // Utility layout: two trucks with construction workers, and no sirens or walk
                // point set.
                calloutType = 2;
                Vehicle_01 = new Vehicle("utillitruck3", SpawnPoint, vehicleHeading);
                Vehicle_01.IsPersistent = true;

                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, 1000);

                Vehicle_02 = new Vehicle("utillitruck", Vehicle_01.GetOffsetPositionFront(12f), vehicleHeading);
                Vehicle_02.IsPersistent = true;
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, 1000);

                Person_01 = new Ped("s_m_y_construct_01", Vehicle_01.GetOffsetPositionRight(- 1.5f), 0f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;
                Person_01.WarpIntoVehicle(Vehicle_01, -1);

                Person_02 = new Ped("s_m_y_construct_02", Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 20f);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
                Person_02.WarpIntoVehicle(Vehicle_02, -1);

                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);

                if (!Person_01.Exists())
                    return false;
                if (!Person_02.Exists())
                    return false;
                if (!Vehicle_01.Exists())
                    return false;
                if (!Vehicle_02.Exists())
                    return false;

                state = ETrafficControlState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = System.Drawing.Color.Green;
                tempBlip_01.IsRouteEnabled = true;
            }

            // Tow Truck Only
            else if (num == 3)
            {
                calloutType = 3;
                // Breakdown layout: a random civilian car with a flatbed truck 12 units ahead of
                // it.
                Vehicle_01 = new Vehicle(GetUsableVehicle(), SpawnPoint, vehicleHeading);
                Vehicle_01.IsPersistent = true;

                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, 1000);

                Vehicle_02 = new Vehicle("flatbed", Vehicle_01.GetOffsetPositionFront(12f), vehicleHeading);
                Vehicle_02.IsPersistent = true;
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, 1000);

                suspectDoorWindow = Vehicle_02.GetOffsetPositionRight(-1.5f);

                // Without a model name the driver's model is left to the game; this ped stays
                // seated, since only the flatbed driver gets out on arrival.
                Person_01 = new Ped(Vehicle_01.GetOffsetPositionRight(- 1.5f), 0f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;
                Person_01.WarpIntoVehicle(Vehicle_01, -1);

                Person_02 = new Ped("s_m_y_construct_01", Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 20f);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
                Person_02.WarpIntoVehicle(Vehicle_02, -1);

                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);

                if (!Person_01.Exists())
                    return false;
                if (!Person_02.Exists())
                    return false;
                if (!Vehicle_01.Exists())
                    return false;
                if (!Vehicle_02.Exists())
                    return false;

                state = ETrafficControlState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = System.Drawing.Color.Green;
                tempBlip_01.IsRouteEnabled = true;
            }

            // Box Truck With Emergency Lights
            else if (num == 4)
            {
                calloutType = 4;
                Vehicle_01 = new Vehicle("boxville", SpawnPoint, vehicleHeading);
                Vehicle_01.IsPersistent = true;

                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, 1000);

                // Both vehicles in this layout are box trucks; their sirens are turned on when the
                // player arrives.
                Vehicle_02 = new Vehicle("boxville", Vehicle_01.GetOffsetPositionFront(12f), vehicleHeading);
                Vehicle_02.IsPersistent = true;
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, 1000);

                Person_01 = new Ped("s_m_y_construct_01", Vehicle_01.GetOffsetPositionRight(- 1.5f), 0f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;
                Person_01.WarpIntoVehicle(Vehicle_01, -1);

                Person_02 = new Ped("s_m_y_construct_02", Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 20f);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
                Person_02.WarpIntoVehicle(Vehicle_02, -1);

                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);

                if (!Person_01.Exists())
                    return false;
                if (!Person_02.Exists())
                    return false;
                if (!Vehicle_01.Exists())
                    return false;
                if (!Vehicle_02.Exists())
                    return false;

                state = ETrafficControlState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = System.Drawing.Color.Green;
                tempBlip_01.IsRouteEnabled = true;
            }

            // Default to police vehicles and peds
            else
            {
                
                calloutType = 0;
                // Police layout: uses the region model loaded before the offer. The civilian car
                // ahead of it is only 8 units away, not 12.
                Vehicle_01 = new Vehicle(CopCarModel, SpawnPoint, vehicleHeading);
                Vehicle_01.IsPersistent = true;

                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_01, 1000);

                // The car being covered is a random civilian model from GetUsableVehicle.
                Vehicle_02 = new Vehicle(GetUsableVehicle(), Vehicle_01.GetOffsetPositionFront(8f), vehicleHeading);
                Vehicle_02.IsPersistent = true;
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, true, true, true);
                NativeFunction.Natives.SetVehicleEngineOn(Vehicle_02, 1000);

                suspectDoorWindow = Vehicle_02.GetOffsetPositionRight(-1.5f);

                Person_01 = new Ped(CopPedModel, Vehicle_01.GetOffsetPositionRight(-1.5f), 0f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;
                Person_01.WarpIntoVehicle(Vehicle_01, -1);

                // No model is given, so Person_02 is a game-chosen civilian who stays in the car
                // ahead.
                Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)));
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
                Person_02.WarpIntoVehicle(Vehicle_02, -1);

                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);

                if (!Person_01.Exists())
                    return false;
                if (!Person_02.Exists())
                    return false;
                if (!Vehicle_01.Exists())
                    return false;
                if (!Vehicle_02.Exists())
                    return false;

                state = ETrafficControlState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                // A light blue blip sets the police scene apart from the green civilian ones.
                tempBlip_01.Color = System.Drawing.Color.LightBlue;
                tempBlip_01.IsRouteEnabled = true;
            }

            // The pool is created only after a successful spawn, so End() clears it only if it
            // exists.
            timerBarPool = new TimerBarPool();
            // The bar starts full at 1.0 and is shown from acceptance on, but it only starts to
            // drop once controlProgress is 1.
            progressTimerBar = new BarTimerBar("Progress");
            timerBarPool.Add(progressTimerBar);
            progressTimerBar.Percentage = 1f;

            // The countdown runs in its own fiber, so its one-second sleeps do not stall Process.
            GameFiber.StartNew(ProcessTimerBar);

            state = ETrafficControlState.EnRoute;
            return base.OnCalloutAccepted();
        }

        TimerBarPool timerBarPool;
        BarTimerBar progressTimerBar;

        public override void Process()
        {
            // The pool is drawn on every tick; the bar only stays visible while this happens.
            timerBarPool.Draw();
            base.Process();

            // Changing state to Working1 here means arrival is handled once, even though the
            // distance check keeps passing on later ticks.
            if (state == ETrafficControlState.EnRoute && Game.LocalPlayer.Character.DistanceTo(SpawnPoint) <= 30f)
            {
                state = ETrafficControlState.Working1;
                StartTrafficStopBackupRequest_01();
            }

            //Check for when DELETE VEHICLE key is pressed and the officer is standing near the vehicles they are needed to delete.
            if (Game.IsKeyDown(Settings.ActionKey) && state == ETrafficControlState.Working1 && Game.LocalPlayer.Character.DistanceTo(SpawnPoint) <= 30f)
            {
                // Deletion is allowed only after arrival and within 30 units of the spot; each key
                // press starts one scan in its own fiber.
                DeleteVehicle_01();
            }

            //Check for the pursuit ending, in which case the callout is automatically OVER!
            if (state == ETrafficControlState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                // Ends the callout when the state is Fleeing and the pursuit held in Pursuit is no
                // longer running.
                End();
            }

            //Check for when the END CALL key is pressed, in which case the callout is OVER!
            if (Game.IsKeyDown(Settings.EndCall))
            {
                // The end key is checked on every tick, so the player can end the callout at any
                // stage.
                End();
            }
        }

        public override void End()
        {
            // Releases every spawned entity and deletes the blip, checking that each still exists
            // first.
            base.End();
            // Stops the countdown, so it shows nothing and does not end the callout again.
            calloutEnded = true;

            // Dismiss hands the entity back to the game rather than deleting it at once.
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }

            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }

            if (Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }

            if (Vehicle_02.Exists())
            {
                Vehicle_02.Dismiss();
            }

            if (tempBlip_01.Exists())
            {
                tempBlip_01.Delete();
            }

            // Clearing the pool removes the progress bar from the screen.
            if (timerBarPool != null)
                timerBarPool.Clear();
            
            Game.DisplayHelp("Callout ended.");
        }

        public void StartTrafficStopBackupRequest_01()
        {
            // Runs in a fiber because each WaitForCompletion blocks until the ped's task ends,
            // which would freeze Process if it ran on the callout's own fiber.
            GameFiber.StartNew(delegate
            {
                // The player has arrived, so the route is switched off but the blip stays.
                tempBlip_01.IsRouteEnabled = false;
                // Captured once, at arrival. If the player is on foot at that moment, no vehicle
                // is protected later.
                playerVehicle = Game.LocalPlayer.Character.CurrentVehicle;

                if (calloutType == 0)
                {
                    Vehicle_01.IsSirenOn = true;
                    Vehicle_01.IsSirenSilent = true;
                    // Types 0, 1 and 3 walk to suspectDoorWindow, beside Vehicle_02.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();
                    // Walks slowly (speed 0.3) to the door point and stops within 2 units, with a
                    // timeout of -1.
                    Person_01.Tasks.FollowNavigationMeshToPosition(suspectDoorWindow, vehicleHeading, 0.3f, 2f, -1).WaitForCompletion();
                    Person_01.Face(Person_02);
                    
                }
                
                // Both sirens are switched on and silenced, so the lights show without sound. Only
                // Person_01 walks to the door point; Person_02 just turns to face Person_01.
                if (calloutType == 1)
                {
                    Vehicle_01.IsSirenOn = true;
                    Vehicle_01.IsSirenSilent = true;
                    Vehicle_02.IsSirenOn = true;
                    Vehicle_02.IsSirenSilent = true;
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();
                    Person_02.Tasks.LeaveVehicle(Vehicle_02, LeaveVehicleFlags.None).WaitForCompletion();

                    Person_01.Tasks.FollowNavigationMeshToPosition(suspectDoorWindow, vehicleHeading, 0.3f, 2f, -1).WaitForCompletion();
                    Person_01.Face(Person_02);
                    Person_02.Face(Person_01);
                }

                // Neither siren is touched here. Person_01 turns first, then Person_02 walks over
                // to them.
                if (calloutType == 2)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();
                    Person_02.Tasks.LeaveVehicle(Vehicle_02, LeaveVehicleFlags.None).WaitForCompletion();

                    Person_01.Face(Person_02);
                    // An offset of 0 is Person_01's own position, so Person_02 walks toward them
                    // and stops about 2 units away.
                    Person_02.Tasks.FollowNavigationMeshToPosition(Person_01.GetOffsetPositionFront(0f), vehicleHeading, 0.3f, 2f, -1).WaitForCompletion();
                    Person_02.Face(Person_01);
                }

                // Only the flatbed driver gets out; the driver of the broken-down car stays
                // seated.
                if (calloutType == 3)
                {
                    Person_02.Tasks.LeaveVehicle(Vehicle_02, LeaveVehicleFlags.None).WaitForCompletion();

                    Person_02.Tasks.FollowNavigationMeshToPosition(suspectDoorWindow, vehicleHeading, 0.3f, 2f, -1).WaitForCompletion();
                    Person_02.Face(Vehicle_02);
                }

                // Sirens are switched on without being silenced. The walk-over then follows the
                // same steps as layout 2.
                if (calloutType == 4)
                {
                    Vehicle_01.IsSirenOn = true;
                    Vehicle_02.IsSirenOn = true;

                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();
                    Person_02.Tasks.LeaveVehicle(Vehicle_02, LeaveVehicleFlags.None).WaitForCompletion();

                    Person_01.Face(Person_02);
                    Person_02.Tasks.FollowNavigationMeshToPosition(Person_01.GetOffsetPositionFront(0f), vehicleHeading, 0.3f, 2f, -1).WaitForCompletion();
                    Person_02.Face(Person_01);
                }
                // Setting this only after every earlier wait has finished means the countdown
                // starts once the crew is in place.
                controlProgress = 1;
                Game.DisplayHelp("You can delete the vehicles that get stuck by pressing ~y~" + Settings.ActionKey.ToString() + " ~w~while standing near them. Press ~y~" + Settings.EndCall.ToString() + "~w~ to END the callout.");

                // The two notifications queue one after the other, after the key help text.
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Traffic Control~w~", "Park your vehicle behind the hazard and enable your emergency lighting to alert motorists of the hazard ahead.");
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Traffic Control~w~", "The situation ahead is under control, your purpose is to alert drivers to move over to an open lane. You can use the cones in you trunk to help.");
            });
        }

        public void DeleteVehicle_01()
        {
            // Scans in a fiber so the loop over every world vehicle does not hold up Process.
            GameFiber.StartNew(delegate
            {
                // The check point is 1 unit in front of the player, so the player must face the
                // vehicle to be removed.
                var checkPosition = Game.LocalPlayer.Character.Position + (((Entity)Game.LocalPlayer.Character).ForwardVector * 1f);
                IEnumerable<Vehicle> nearbyVehicles = World.GetAllVehicles();

                foreach (Vehicle veh in nearbyVehicles)
                {
                    // Every vehicle within 2 units of that point is handled; if there are several,
                    // each help message replaces the one before it.
                    if (veh.Position.DistanceTo(checkPosition) < 2f)
                    {
                        // The player's arrival vehicle and both scene vehicles are refused; any
                        // other vehicle in range is deleted outright, not dismissed.
                        if ((veh != playerVehicle) && (veh != Vehicle_01) && (veh != Vehicle_02))
                        {
                            veh.Delete();
                            Game.DisplayHelp("Vehicle removed");
                        }
                        else
                        {
                            Game.DisplayHelp("You cannot delete this vehicle.");
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Set by End; it stops the countdown so the bar stays put and End is not called again from
        /// the fiber.
        /// </summary>
        private bool calloutEnded;

        void ProcessTimerBar()
        {
            // The loop never exits. It yields every pass, so once the callout has ended it idles
            // without doing work.
            while (true)
            {
                GameFiber.Yield();
                if (controlProgress == 1 && !calloutEnded)
                {
                    // The bar loses 0.01 each second. From 1.0 that takes about 99 steps, so
                    // roughly a hundred seconds, before the else branch runs.
                    if (progressTimerBar.Percentage > 0.01f)
                    {
                        // Float rounding can leave the value just above 0.01 after 99 steps, which
                        // allows one more step.
                        progressTimerBar.Percentage -= 0.01f;
                        GameFiber.Sleep(1000);
                    }
                    else
                    {
                        // End runs on this fiber. It sets calloutEnded, so this branch does not
                        // run again on the next pass.
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Update~w~", "Traffic control complete, return to patrol.");
                        End();
                    }
                }
            }
        }
        /// <summary>
        /// A plain pair of a position and a float; both location tables use the float as the
        /// vehicle heading.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            /// <summary>
            /// Heading in degrees, copied into vehicleHeading and used for both spawned vehicles
            /// and as the ped walk heading.
            /// </summary>
            public float value;

            public CustomItem(Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }
    }
}

/*
 * Runs a police callout in which a vehicle and its driver sit at one of a fixed set of points, and
 * the player must reach the vehicle and deal with whatever the driver randomly does. Before the
 * callout is shown, the nearer of two region centres decides which location table supplies the
 * spawn point and heading. On acceptance the vehicle and driver are spawned and a yellow route
 * blip is attached. Process then watches the shared state field, and once the player is within 20
 * units it starts a game fiber that rolls one of several outcomes. The callout ends when a started
 * pursuit stops running or when the configured end key is pressed, and End releases the driver,
 * the vehicle and the blip.
 */
using System;
using System.Drawing;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Settings = SelraNo.Settings;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the callout with LSPDFR under this name with a low chance of being offered.
    /// </summary>
    [CalloutInfo("VehicleOnTrainTracks", CalloutProbability.Low)]
    public class VehicleOnTrainTracks : Callout
    {
        /// <summary>
        /// Picks a model name uniformly through the shared _random; Next(0, Length) excludes the
        /// upper bound, so the index runs from 0 to Length - 1. "sentinel" and "elegy2" each appear
        /// twice, so each is twice as likely as any single-entry model.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] models = { "prairie", "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble", "elegy2", "double", "faggio", "bati2", "bagger", "sanchez", "blade", "chino", "dominator", "dominator3", "faction", "sentinel", "sabregt", "stalion", "rancherxl", "baller2", "granger", "gresley", "mesa", "seminole2", "seminole", "emperor2", "primo", "stanier", "rentalbus", "tourbus", "trash", "banshee", "alpha", "blista2", "blista3", "buffalo3", "comet5", "elegy2", "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2", "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder", "banshee2", "sultanrs", "xa21", "tractor2", "sadler", "glendale", "bison3", "camper", "journey", "minivan", "speedo2" };
            int randomIndex = _random.Next(0, models.Length);
            string randomElement = models[randomIndex];
            return randomElement;
        }

        /// <summary>
        /// Same uniform pick over 13 firearm names, used by outcomes 2 and 6 of the scene roll.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] models = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            int randomIndex = _random.Next(0, models.Length);
            string randomElement = models[randomIndex];
            return randomElement;
        }

        /// <summary>
        /// Uniform pick over 10 melee names for outcome 3; "weapon_stungun" is in both this list
        /// and the firearm list.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] models = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            int randomIndex = _random.Next(0, models.Length);
            string randomElement = models[randomIndex];
            return randomElement;
        }

        /// <summary>
        /// Written by Process on the game thread and by the fiber started in
        /// StartTrafficStopBackupRequest_01; Process reads it each tick to decide what to do.
        /// </summary>
        private EVehicleOnTrainTracksState state;

        private Ped Person_01;
        private LHandle Pursuit;

        private Vehicle Vehicle_01;
        private Vector3 SpawnPoint;
        private Blip tempBlip_01;

        private Vector3 location;
        private float vehicleHeading;
        private LSPD_First_Response.Engine.Scripting.Entities.Persona Person_01_Persona;

        /// <summary>
        /// Starts at float.MaxValue so the first region checked always becomes the first candidate;
        /// together with nearestRegion it holds the result of the nearest-region search.
        /// </summary>
        float distancePicked = float.MaxValue;
        int nearestRegion = 0;

        /// <summary>
        /// Pairs a spawn position with a heading in degrees, which is passed straight to the
        /// Vehicle constructor.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            public float value;

            public CustomItem(Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }

        /// <summary>
        /// Spawn points used when region 0 is nearest; 22 entries, each chosen with equal chance.
        /// </summary>
        CustomItem[] possibleLocations_01 = new CustomItem[] {
                new CustomItem(new Vector3(225.898f, -1922.32f, 23.9163f), 58.7709f),
                new CustomItem(new Vector3(214.978f, -1930.11f, 22.9619f), 227.309f),
                new CustomItem(new Vector3(253.642f, -1889.61f, 26.3279f), 320.93f),
                new CustomItem(new Vector3(269.326f, -1866.69f, 26.8629f), 233.141f),
                new CustomItem(new Vector3(282.273f, -1853.34f, 26.864f), 51.679f),
                new CustomItem(new Vector3(354.297f, -1762.8f, 29.1832f), 141.912f),
                new CustomItem(new Vector3(365.789f, -1749.54f, 29.2113f), 231.353f),
                new CustomItem(new Vector3(373.674f, -1744.75f, 29.2141f), 50.7517f),
                new CustomItem(new Vector3(463.904f, -1636.64f, 29.2767f), 13.3479f),
                new CustomItem(new Vector3(497.168f, -1596.96f, 29.2294f), 347.635f),
                new CustomItem(new Vector3(532.135f, -1526.73f, 29.268f), 224.844f),
                new CustomItem(new Vector3(549.357f, -1429.26f, 29.3486f), 90.5276f),
                new CustomItem(new Vector3(267.952f, -1869.48f, 26.8603f), 231.771f),
                new CustomItem(new Vector3(150.194f, -2035.03f, 18.322f), 92.2523f),
                new CustomItem(new Vector3(148.634f, -2050.13f, 18.3241f), 270.036f),
                new CustomItem(new Vector3(174.99f, -1773.26f, 29.1134f), 136.945f),
                new CustomItem(new Vector3(166.088f, -1770.35f, 29.0787f), 146.725f),
                new CustomItem(new Vector3(50.745f, -1672.14f, 29.3006f), 104.673f),
                new CustomItem(new Vector3(-28.6329f, -1605.67f, 29.2981f), 304.56f),
                new CustomItem(new Vector3(-31.6316f, -1602.03f, 29.2927f), 137.542f),
                new CustomItem(new Vector3(-73.5741f, -1564.78f, 31.3343f), 74.1608f),
                new CustomItem(new Vector3(-168.846f, -1487.82f, 32.6491f), 253.525f)
            };

        /// <summary>
        /// Spawn points used when region 1 is nearest; two entries share the same position and
        /// differ only in heading.
        /// </summary>
        CustomItem[] possibleLocations_02 = new CustomItem[] {
                new CustomItem(new Vector3(2611.28f, 1641.28f, 27.8621f), 272.29f),
                new CustomItem(new Vector3(1723.37f, 3458.62f, 39.0089f), 208.86f),
                new CustomItem(new Vector3(1727.89f, 3461.6f, 39.0085f), 34.0504f),
                new CustomItem(new Vector3(2093.23f, 3672.76f, 38.6801f), 211.939f),
                new CustomItem(new Vector3(2093.23f, 3672.76f, 38.6795f), 29.4096f),
                new CustomItem(new Vector3(2888.28f, 3729.44f, 44.1914f), 201.436f),
                new CustomItem(new Vector3(2873.45f, 3484.75f, 46.5076f), 336.955f)
            };

        /// <summary>
        /// Static, so every instance of this callout shares one generator for the vehicle and
        /// weapon picks.
        /// </summary>
        private static Random _random = new Random();
        private static Random randomLocation = new Random();

        /// <summary>
        /// Chooses the spawn point before the callout is offered, so the blip, the distance check
        /// and the scanner audio all use the same location that OnCalloutAccepted later spawns at.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 playerPosition = Game.LocalPlayer.Character.Position;

            Tuple<string, Vector3>[] regions = {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f, -542.968f, 40.1534f)),
                Tuple.Create("North West San Andreas", new Vector3(226.254f, 2294.77f, 80.2983f))
            };

            // Keeps the closest region; the strict less-than keeps the earlier index on a tie. For
            // example, a player at the origin is about 546 units from the first centre and about
            // 2305 from the second, so region 0 is chosen.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(playerPosition, regions[i].Item2);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            Tuple<string, Vector3> nearestRegionTuple = regions[nearestRegion];
            string nearestRegionName = nearestRegionTuple.Item1;
            Vector3 nearestRegionLocation = nearestRegionTuple.Item2;

            // There are only two regions, so one of these two branches always runs and location
            // and vehicleHeading are always set.
            if (nearestRegion == 0)
            {
                var randomItem = possibleLocations_01[new System.Random().Next(possibleLocations_01.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }
            else if (nearestRegion == 1)
            {
                var randomItem = possibleLocations_02[new System.Random().Next(possibleLocations_02.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }

            SpawnPoint = location;

            // Shows a 45-unit area blip while the callout is offered, and keeps it from being
            // offered when the player is already within 150 units of the spawn point.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45.0f);
            AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage = "Vehicle On Train Tracks";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_TRAFFIC_ALERT IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            // Returning the base result lets LSPDFR go on to display the callout.
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Vehicle On Train Tracks~w~", "Respond to the scene and clear the vehicle from the train tracks. Respond ~r~code 3.~w~");
            
            // The model is chosen again at random on each acceptance. The vehicle is made
            // persistent so the game does not clean it up while the player drives to it.
            Vehicle_01 = new Vehicle(GetUsableVehicle(), SpawnPoint, vehicleHeading);
            Vehicle_01.IsPersistent = true;
            // Returning false here stops acceptance before the state or the blip are set up.
            if (!Vehicle_01.Exists())
                return false;

            // The ped is created two units to the vehicle's left (a negative right offset) and
            // then warped into seat -1, the driver seat. BlockPermanentEvents keeps ambient
            // reactions from overriding the tasks the fiber gives it later.
            Person_01 = new Ped(Vehicle_01.GetOffsetPositionRight(-2f));
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            Person_01.WarpIntoVehicle(Vehicle_01, -1);
            if (!Person_01.Exists())
                return false;
            // Registering the driver's persona name as the owner makes a vehicle lookup name the
            // person at the wheel.
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);

            // EnRoute is the only state that Process checks for arrival; the blip route guides the
            // player to the vehicle.
            state = EVehicleOnTrainTracksState.EnRoute;
            tempBlip_01 = Vehicle_01.AttachBlip();
            tempBlip_01.Color = Color.Yellow;
            tempBlip_01.IsRouteEnabled = true;

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            // The base Process runs first on every tick; the checks below are independent, so more
            // than one can fire in the same tick.
            base.Process();

            // Fires only once: the state leaves EnRoute here, and the fiber then moves it on to
            // Investigating.
            if (state == EVehicleOnTrainTracksState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Vehicle_01) <= 20f)
            {
                state = EVehicleOnTrainTracksState.OnScene;
                StartTrafficStopBackupRequest_01();
            }

            // Only outcome 1 of the fiber sets Fleeing, so this check applies only when a pursuit
            // was created.
            if (state == EVehicleOnTrainTracksState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // Lets the player end the callout at any state through the key set in
            // Settings.EndCall.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            // The base End runs before the cleanup. Dismiss hands the driver and the vehicle back
            // to the game instead of deleting them, so they may stay in the world for a while.
            base.End();

            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }

            if (Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }

            // The blip is deleted outright, which also removes it from the map and the route.
            if (tempBlip_01.Exists())
            {
                tempBlip_01.Delete();
            }

            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Runs the scene logic on a separate GameFiber, so the WaitForCompletion calls below can
        /// block until a task finishes without stalling Process on the game thread.
        /// </summary>
        public void StartTrafficStopBackupRequest_01()
        {
            GameFiber.StartNew(delegate
            {
                Game.DisplayHelp("Vehicle located. Clear the vehicle from the train tracks.");
                // Replaces OnScene almost at once. From here on Process only reacts to Fleeing and
                // to the end key.
                state = EVehicleOnTrainTracksState.Investigating;
                tempBlip_01.IsRouteEnabled = false;
                
                // Next(1, 15) yields 1 to 14. The odds are 1 in 14 each for a pursuit, a firearm
                // fight, a melee fight, driving off, a drunk walk and an armed chase; 3 in 14 for
                // the driver dying (7 to 9); and 5 in 14 for a conversation (10 to 14).
                int randomNumber = new Random().Next(1, 15);
                if (randomNumber == 1)
                {
                    state = EVehicleOnTrainTracksState.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    // The pursuit handle is kept in Pursuit so Process can poll
                    // IsPursuitStillRunning and end the callout once it is over.
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else if (randomNumber == 2)
                {
                    // Waiting until the ped is fully out of the car keeps the weapon and fight
                    // tasks from being given while it is still seated.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (randomNumber == 3)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (randomNumber == 4)
                {
                    // The driver stays in the car and drives off at speed 140; the state stays
                    // Investigating, so no pursuit is tracked and the callout only ends through
                    // the end key.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 140f, (VehicleDrivingFlags)262710);
                }
                else if (randomNumber == 5)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // The drunk walk loops as a secondary task, so it keeps playing until some
                    // other task replaces it.
                    Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1, AnimationFlags.SecondaryTask | AnimationFlags.Loop);
                }
                else if (randomNumber == 6)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // The driver arms itself outside the car, gets back into the driver seat and
                    // waits there before chasing the player in the vehicle.
                    Person_01.Tasks.EnterVehicle(Vehicle_01, -1).WaitForCompletion();
                    Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);
                }
                else if (randomNumber > 6 && randomNumber < 10)
                {
                    // Setting health to 0 kills the driver in place, leaving a body in the vehicle
                    // on the tracks.
                    Person_01.Health = 0;
                }
                else
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // Turning the ped toward the player before the subtitle makes it face the
                    // player while the line is shown.
                    Person_01.Face(Game.LocalPlayer.Character);
                    // Next(1, 11) yields 1 to 10, so each of the ten subtitle lines, the last one
                    // included, has a 1 in 10 chance and shows for 10000 ms.
                    int randomNumberDialogue = new Random().Next(1, 11);
                    if (randomNumberDialogue == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Glad you are here officer, not sure what happen.", 10000);
                    }
                    else if (randomNumberDialogue == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I would move it but meh.", 10000);
                    }
                    else if (randomNumberDialogue == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Can you just let it hit me?", 10000);
                    }
                    else if (randomNumberDialogue == 4)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I think this is your fault officer.", 10000);
                    }
                    else if (randomNumberDialogue == 5)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Hurry it up officer, I hear a train coming!", 10000);
                    }
                    else if (randomNumberDialogue == 6)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Please tow the car and get me a taxi officer.", 10000);
                    }
                    else if (randomNumberDialogue == 7)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Noooo! I knew I shouldnt have trusted that used car dealership.", 10000);
                    }
                    else if (randomNumberDialogue == 8)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~You do what you have to do officer.", 10000);
                    }
                    else if (randomNumberDialogue == 9)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I need a drink.", 10000);
                    }
                    else {
                        Game.DisplaySubtitle("~y~Subject: ~w~I honestly am not sure how any of this happen officer.", 10000);
                    }
                    // Next(1, 18) yields 1 to 17, but only 1 to 7 show an observation, so the
                    // player gets one in 7 of 17 cases and nothing otherwise.
                    int randomNumberDialogue2 = new Random().Next(1, 18);
                    if (randomNumberDialogue2 == 1)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~o~dishonest ~w~and ~o~nervous.");
                    }
                    else if (randomNumberDialogue2 == 2)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~has some ~y~wounds to their face and may need medical attention.");
                    }
                    else if (randomNumberDialogue2 == 3)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks like they are ~y~under the influence of some substance.");
                    }
                    else if (randomNumberDialogue2 == 4)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks like they are having ~y~withdrawals.");
                    }
                    else if (randomNumberDialogue2 == 5)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~has a ~o~large object in their pocket.");
                    }
                    else if (randomNumberDialogue2 == 6)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~is ~r~nervously reaching toward their pocket.");
                    }
                    else if (randomNumberDialogue2 == 7)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~is ~g~calm ~w~and seems ~g~honest.");
                    }

                    // Next(1, 5) yields 1 to 4; a 4 adds no search items, so the search finds
                    // something in 3 of 4 cases.
                    int randomNumberFoundItem = new Random().Next(1, 5);
                    if (randomNumberFoundItem == 1)
                    {
                        // Appends three color-tagged item names in order to the ped's dynamic
                        // searchPed metadata. The += joins them with no separator, so each one is
                        // set apart only by its color tag.
                        dynamic pedMetadata = Person_01.Metadata;
                        pedMetadata.searchPed += "~y~Scale";
                        dynamic pedMetadata2 = Person_01.Metadata;
                        pedMetadata2.searchPed += "~y~Empty baggies";
                        dynamic pedMetadata3 = Person_01.Metadata;
                        pedMetadata3.searchPed += "~y~Wads of cash";
                    }
                    else if (randomNumberFoundItem == 2)
                    {
                        dynamic pedMetadata = Person_01.Metadata;
                        pedMetadata.searchPed += "~r~Knife";
                        dynamic pedMetadata2 = Person_01.Metadata;
                        pedMetadata2.searchPed += "~r~Stolen wallet";
                        dynamic pedMetadata3 = Person_01.Metadata;
                        pedMetadata3.searchPed += "~y~Wads of cash";
                    }
                    else if (randomNumberFoundItem == 3)
                    {
                        dynamic pedMetadata = Person_01.Metadata;
                        pedMetadata.searchPed += "~y~Scale";
                        dynamic pedMetadata2 = Person_01.Metadata;
                        pedMetadata2.searchPed += "~r~Stolen ID";
                        dynamic pedMetadata3 = Person_01.Metadata;
                        pedMetadata3.searchPed += "~y~Wads of cash";
                    }
                }
            });
        }
    }
}

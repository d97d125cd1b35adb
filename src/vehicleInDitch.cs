/*
 * Runs a callout that spawns a crashed vehicle with its driver at a spot and heading taken from
 * one of two coordinate tables, picked by which reference point lies closer to the player, and
 * rolls a random outcome when the player comes within 20 units. OnBeforeCalloutDisplayed fills
 * location and vehicleHeading. OnCalloutAccepted spawns the vehicle at that heading with the
 * driver seated and a routed blip. Process moves state from EnRoute to OnScene and starts a fiber
 * that sets Investigating or Fleeing, and End dismisses the entities. The static pickers, their
 * shared Random and the nested CustomItem are also reached by VehicleInCanal through its static
 * import.
 */
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using LSPD_First_Response.Engine.Scripting.Entities;
using Rage;
using System.Drawing;
using System;

namespace SelraNo.Callouts
{
    [CalloutInfo("VehicleInDitch", CalloutProbability.Medium)]
    public class VehicleInDitch : Callout
    {

        /// <summary>
        /// Shared between Process, which reads it each tick, and the arrival fiber, which writes
        /// Investigating or Fleeing.
        /// </summary>
        private EVehicleInDitchState state;

        private Ped Person_01;
        /// <summary>
        /// Created only in the fleeing outcome; Process consults it only after state has become
        /// Fleeing.
        /// </summary>
        private LHandle Pursuit;
        private Vehicle Vehicle_01;

        /// <summary>
        /// Copied from location so that the offered blip, the distance check and the spawn all use
        /// the same point.
        /// </summary>
        private Vector3 SpawnPoint;

        private Blip tempBlip_01;




        /// <summary>
        /// Filled together from one CustomItem in OnBeforeCalloutDisplayed; the heading goes to the
        /// Vehicle constructor so the car faces the direction stored with its spot.
        /// </summary>
        private Vector3 location;
        private float vehicleHeading;

        private Persona Person_01_Persona;

        /// <summary>
        /// Starts at float.MaxValue so the first region measured always becomes the current best,
        /// and holds the smallest distance found so far.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index of the closest region; stays 0 unless region 1 is strictly nearer.
        /// </summary>
        private int nearestRegion = 0;

        /// <summary>
        /// Region 0 spots, each a position plus the heading the vehicle is spawned with; 25
        /// entries, each drawn with chance 1 in 25.
        /// </summary>
        private CustomItem[] possibleLocations_01 = {
                new CustomItem(new Vector3(-322.207f, -1671.37f, 18.4188f), 207.779f), 
                new CustomItem(new Vector3(-625.301f, -1466.41f, 9.35429f), 213.821f), 
                new CustomItem(new Vector3(-651.7f, -1310.18f, 10.8694f), 182.684f), 
                new CustomItem(new Vector3(-1790.83f, 132.689f, 70.7471f), 24.8345f), 
                new CustomItem(new Vector3(644.73f, 293.654f, 103.77f), 174.908f), 
                new CustomItem(new Vector3(804.92f, 116.029f, 76.6206f), 146.183f),
                new CustomItem(new Vector3(701.685f, -356.452f, 40.0308f),  102.549f), 
                new CustomItem(new Vector3(485.303f, -375.998f, 42.8888f), 253.117f), 
                new CustomItem(new Vector3(408.138f, -420.2f, 44.9409f), 124.456f), 
                new CustomItem(new Vector3(337.139f, -458.982f, 41.8018f), 215.346f), 
                new CustomItem(new Vector3(220.989f, -1812.61f, 25.0376f), 81.3298f), 
                new CustomItem(new Vector3(777.658f, -363.792f, 47.0991f), 126.05f), 
                new CustomItem(new Vector3(850.966f, -473.742f, 30.0079f), 64.1993f), 
                new CustomItem(new Vector3(1089.5f, -939.361f, 46.2198f), 49.5856f), 
                new CustomItem(new Vector3(1092.99f, -1037.74f, 35.2641f), 162.205f), 
                new CustomItem(new Vector3(1030.3f, -1186.88f, 25.6828f), 161.022f), 
                new CustomItem(new Vector3(1038.54f, -1356.15f, 26.6792f), 158.762f), 
                new CustomItem(new Vector3(1101.02f, -1543.14f, 32.7907f), 1.3903f), 
                new CustomItem(new Vector3(1132.37f, -1669.14f, 34.8248f), 47.5479f), 
                new CustomItem(new Vector3(623.868f, -1708.68f, 20.3159f), 226.691f), 
                new CustomItem(new Vector3(1209.54f, -249.013f, 66.3701f), 20.0798f), 
                new CustomItem(new Vector3(1197.95f, -220.368f, 55.8135f), 10.0337f), 
                new CustomItem(new Vector3(1000.4f, -272.51f, 66.3452f), 213.125f), 
                new CustomItem(new Vector3(1027.24f, -257.191f, 59.5687f), 237.223f), 
                new CustomItem(new Vector3(1071.7f, -324.783f, 65.1386f), 57.5262f) 
        };

        /// <summary>
        /// Region 1 spots in the same position-plus-heading form; 64 entries, each drawn with
        /// chance 1 in 64.
        /// </summary>
        private CustomItem[] possibleLocations_02 = { 
                new CustomItem(new Vector3(1738.83f, 1555.53f, 82.0623f), 343.975f), 
                new CustomItem(new Vector3(1970.72f, 1762.45f, 64.2068f), 330.051f), 
                new CustomItem(new Vector3(1904.3f, 1717.26f, 65.0183f), 160.898f), 
                new CustomItem(new Vector3(1892.48f, 1711.9f, 65.2024f), 178.16f), 
                new CustomItem(new Vector3(2232.8f, 1172.53f, 71.6557f), 219.363f), 
                new CustomItem(new Vector3(2281.2f, 1152.18f, 65.8543f), 225.618f), 
                new CustomItem(new Vector3(2294.84f, 1126.11f, 60.6351f), 261.657f), 
                new CustomItem(new Vector3(32.3442f, 1750.24f, 213.871f), 224.224f), 
                new CustomItem(new Vector3(-213.071f, 1888.07f, 193.204f), 94.6288f), 
                new CustomItem(new Vector3(-544.787f, 1990.8f, 200.548f), 82.5132f), 
                new CustomItem(new Vector3(-658.019f, 1763.17f, 202.613f), 93.854f), 
                new CustomItem(new Vector3(-714.295f, 1835.85f, 157.67f), 312.006f), 
                new CustomItem(new Vector3(-663.043f, 1887.19f, 149.741f), 321.502f), 
                new CustomItem(new Vector3(-658.895f, 1955.41f, 139.691f), 332.388f), 
                new CustomItem(new Vector3(-736.173f, 2057.3f, 108.341f), 349.322f), 
                new CustomItem(new Vector3(-778.211f, 2115.67f, 98.4462f), 331.046f), 
                new CustomItem(new Vector3(-784.538f, 2210.6f, 86.1542f), 335.179f), 
                new CustomItem(new Vector3(-724.109f, 2293.16f, 65.7604f), 228.539f), 
                new CustomItem(new Vector3(-762.198f, 2343.46f, 71.1777f), 102.902f), 
                new CustomItem(new Vector3(-679.548f, 2407.43f, 51.4735f), 333.769f), 
                new CustomItem(new Vector3(-592.856f, 2584.35f, 38.4254f), 151.865f), 
                new CustomItem(new Vector3(-517.441f, 2828.29f, 33.957f), 105.088f), 
                new CustomItem(new Vector3(-532.104f, 2827.47f, 23.1359f), 58.8355f), 
                new CustomItem(new Vector3(-569.846f, 2894.74f, 19.2707f), 351.143f), 
                new CustomItem(new Vector3(-516.993f, 2859.94f, 17.1827f), 270.825f), 
                new CustomItem(new Vector3(-401.569f, 2946.81f, 16.5435f), 75.1242f), 
                new CustomItem(new Vector3(-424.967f, 2985.05f, 15.0608f), 244.447f), 
                new CustomItem(new Vector3(-305.035f, 4236.61f, 39.2018f), 69.4329f), 
                new CustomItem(new Vector3(-468.307f, 4346.16f, 59.0043f), 349.678f), 
                new CustomItem(new Vector3(-700.076f, 4410.13f, 18.7969f), 33.0469f), 
                new CustomItem(new Vector3(-851.63f, 4417.56f, 18.2027f), 83.6621f), 
                new CustomItem(new Vector3(2757.61f, 4736.09f, 43.5188f), 0.612421f), 
                new CustomItem(new Vector3(2701.98f, 4887.03f, 30.9327f), 76.5f), 
                new CustomItem(new Vector3(2644.82f, 4828.07f, 31.0311f), 109.914f), 
                new CustomItem(new Vector3(2453.55f, 5052.1f, 44.3103f), 39.9162f), 
                new CustomItem(new Vector3(2374.91f, 5135.46f, 44.5629f), 138.698f), 
                new CustomItem(new Vector3(2301.55f, 5203.16f, 57.3921f), 309.081f), 
                new CustomItem(new Vector3(1651.02f, 4920.6f, 38.3726f), 164.688f), 
                new CustomItem(new Vector3(1674.76f, 4910.33f, 38.2021f), 343.734f), 
                new CustomItem(new Vector3(1845.51f, 4594.19f, 30.6887f), 88.1787f), 
                new CustomItem(new Vector3(1462.32f, 4460.08f, 43.4522f), 292.279f), 
                new CustomItem(new Vector3(1057.63f, 4423.98f, 52.5901f), 118.027f), 
                new CustomItem(new Vector3(1039.58f, 4414.02f, 36.1349f), 127.338f), 
                new CustomItem(new Vector3(871.749f, 4456.28f, 50.1244f), 55.5463f), 
                new CustomItem(new Vector3(834.528f, 4477.7f, 46.3233f), 31.0651f), 
                new CustomItem(new Vector3(296.302f, 4539.16f, 56.275f), 355.699f), 
                new CustomItem(new Vector3(299.911f, 4547.51f, 57.1343f), 335.096f), 
                new CustomItem(new Vector3(-45.7443f, 4431.64f, 58.1892f), 342.384f), 
                new CustomItem(new Vector3(-40.1215f, 4442.3f, 43.6069f), 310.017f), 
                new CustomItem(new Vector3(-26.704f, 4429.05f, 38.9606f), 215.121f), 
                new CustomItem(new Vector3(-872.583f, 5456.98f, 26.8848f), 84.0757f), 
                new CustomItem(new Vector3(-834.669f, 5476.42f, 28.1463f), 298.362f), 
                new CustomItem(new Vector3(-804.946f, 5493.96f, 23.8255f), 304.022f), 
                new CustomItem(new Vector3(-775.558f, 5463.41f, 31.135f), 308.848f), 
                new CustomItem(new Vector3(-673.631f, 5612.94f, 34.2878f), 325.982f), 
                new CustomItem(new Vector3(2041.51f, 6123.12f, 41.9472f), 226.83f), 
                new CustomItem(new Vector3(2061.65f, 6101.7f, 42.0506f), 336.141f), 
                new CustomItem(new Vector3(2092.66f, 6076.19f, 42.9237f), 228.499f), 
                new CustomItem(new Vector3(2107.23f, 6065.02f, 43.1848f), 64.9272f), 
                new CustomItem(new Vector3(2138.53f, 6048.58f, 45.6525f), 254.943f), 
                new CustomItem(new Vector3(2697.35f, 5057.73f, 38.0105f), 186.329f), 
                new CustomItem(new Vector3(3047.16f, 5065.83f, 19.3935f), 255.61f), 
                new CustomItem(new Vector3(3089.21f, 5064.55f, 14.8775f), 277.932f) 
        };

        /// <summary>
        /// Returns a model name drawn from the array with the shared _random. Next(0, Length) gives
        /// 0 to 64 for these 65 entries, so the index never leaves the array. sentinel and elegy2
        /// each appear twice, so each of those two is returned with chance 2 in 65 and every other
        /// model with 1 in 65.
        /// </summary>
        public static string GetUsableVehicle() {
            string[] writeVehicles = { "prairie",  "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble", "elegy2", "double", "faggio", "bati2", "bagger",
            "sanchez", "blade", "chino", "dominator", "dominator3", "faction", "sentinel", "sabregt", "stalion", "rancherxl", "baller2", "granger", "gresley", "mesa",
            "seminole2", "seminole", "emperor2", "primo", "stanier", "rentalbus", "tourbus", "trash", "banshee", "alpha", "blista2", "blista3", "buffalo3", "comet5",
            "elegy2", "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2", "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder", "banshee2", "sultanrs",
            "xa21", "tractor2", "sadler", "glendale", "bison3", "camper", "journey", "minivan", "speedo2" };

            int randomWeaponIndex = _random.Next(0, writeVehicles.Length); // Select a random vehicle
            string randomVehicle = writeVehicles[randomWeaponIndex];
            return randomVehicle;
        }


        /// <summary>
        /// One Random shared by all three pickers in both callout classes; it is created once,
        /// before the class's static members are first used, so successive picks continue one
        /// sequence instead of each building a new generator.
        /// </summary>
        private static Random _random = new Random();

        /// <summary>
        /// Picks one of 13 firearm names uniformly; weapon_stungun also appears in the melee list,
        /// so both attack outcomes can hand over a stun gun.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] randomWeaponArray = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" }; // Add more weapons as needed

            int randomWeaponIndex = _random.Next(0, randomWeaponArray.Length); // Select a random weapon
            string randomWeapon = randomWeaponArray[randomWeaponIndex];

            return randomWeapon;
        }

        /// <summary>
        /// Picks one of 10 melee weapon names, each with chance 1 in 10, using the same shared
        /// generator.
        /// </summary>
        public static string GetRandomMeleeWeapon() {
            string[] randomMeleeWeapon = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife",
            "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun"}; // Add more weapons as needed

            int randomWeaponIndex = _random.Next(0, randomMeleeWeapon.Length); // Select a random melee weapon
            string randomMeleeWeaponChoice = randomMeleeWeapon[randomWeaponIndex];

            return randomMeleeWeaponChoice;
        }

        /// <summary>
        /// Chooses the spot before the callout is offered: the region whose reference point is
        /// nearest in straight-line distance, then a uniformly random entry from that region's
        /// table, split into location and heading.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 playerPosition = Game.LocalPlayer.Character.Position;

            // Reference point per region; only the vector takes part in the choice.
            Tuple<string, Vector3>[] regions = {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25f)),
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f))
            };

            // Strict less-than keeps the earlier region on a tie. Example: a player at (-1000,
            // 4500, 50) is about 422 units from the second point and far more from the first, so
            // nearestRegion becomes 1.
            for (int i = 0; i < regions.Length; i++) {
                float distance = Vector3.Distance(playerPosition, regions[i].Item2);
                if (distance < distancePicked) {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            string name = regions[nearestRegion].Item1;
            Vector3 compare = regions[nearestRegion].Item2;

            // Big spaz out because each city has diff possible locations

            if (nearestRegion == 0)
            {
                // A new Random per roll; Next(Length) returns 0 to Length - 1, so the entry always
                // exists.
                CustomItem position = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];

                location = position.position;
                vehicleHeading = position.value;
            }

            else if (nearestRegion == 1) {
                CustomItem position = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];

                location = position.position;
                vehicleHeading = position.value;
            }
            
            // Both region indexes are covered above, so location holds a table spot by this point.
            SpawnPoint = location;

            // 45 sets the radius of the area blip shown before acceptance; the 150 check asks
            // LSPDFR not to offer the callout when the player is already that close.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage = "Vehicle In Ditch";
            CalloutPosition = SpawnPoint;
                      
            // Scanner audio is tied to the spawn point so dispatch names the area around it.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_TRAFFIC_ALERT IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Builds the scene from the chosen spot. If the vehicle or the driver fails to appear it
        /// returns false at once, leaving state, owner name and blip unset.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Traffic Accident~w~", "911 caller reports vehicle in ditch, respond ~r~code 3.~w~");

            // Unlike the canal variant, the stored heading is passed here, so the car is placed
            // facing the direction given in the table.
            Vehicle_01 = new Vehicle(GetUsableVehicle(), SpawnPoint, vehicleHeading);
            Vehicle_01.IsPersistent = true;
            if (!Vehicle_01.Exists()) return false;

            // Created two units to the vehicle's left and warped into seat -1, the driver seat;
            // BlockPermanentEvents keeps it from reacting on its own, so only the tasks assigned
            // on arrival move it.
            Person_01 = new Ped(Vehicle_01.GetOffsetPositionRight(-2));
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            Person_01.WarpIntoVehicle(Vehicle_01, -1);
            if (!Person_01.Exists()) return false;
            // The ped's persona name is set as the vehicle owner, so an owner check on the car
            // names the driver.
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);

            // Set only after both entities exist; Process compares against this value to detect
            // arrival.
            state = EVehicleInDitchState.EnRoute;

            // Yellow blip with route on the vehicle; the arrival fiber turns the route off.
            tempBlip_01 = Vehicle_01.AttachBlip();
            tempBlip_01.Color = Color.Yellow;
            tempBlip_01.IsRouteEnabled = true;

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Runs every tick after acceptance and ends the call either when a pursuit has finished or
        /// when the end-call key is pressed.
        /// </summary>
        public override void Process()
        {
            base.Process();

            // Ped spawns in vehicle and remains there until player gets closer then beings normal day-to-day interactions.
            if (state == EVehicleInDitchState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Vehicle_01) <= 20f) {
                // Leaving EnRoute here, before the fiber starts, keeps the following ticks from
                // launching the arrival outcome a second time.
                state = EVehicleInDitchState.OnScene;

                StartTrafficStopBackupRequest_01();
            }
            
            // Chance for driver to flee once person sees LSPD, if they flee, then ends the call
            if (state == EVehicleInDitchState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit)) {
                // Only the fleeing outcome sets Fleeing, so this ends the call once LSPDFR reports
                // that pursuit as no longer running.
                End();            
                
            }

            // Works in any state, including before arrival.
            if (Game.IsKeyDown(SelraNo.Settings.EndCall)) {
                End();
            }
        }

        /// <summary>
        /// base.End runs first; each entity is then checked with Exists, the ped and vehicle are
        /// dismissed back to the game and the blip is deleted.
        /// </summary>
        public override void End()
        {
            base.End();
            if (Person_01.Exists()) { Person_01.Dismiss(); }
            if (Vehicle_01.Exists()) { Vehicle_01.Dismiss(); }
            if (tempBlip_01.Exists()) { tempBlip_01.Delete(); }


            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Runs the arrival outcome on its own GameFiber so WaitForCompletion can pause without
        /// stalling Process. Next(1, 20) yields 1 to 19: 1 flee, 2 and 6 firearm attack, 3 melee
        /// attack, 4 drive off, 5 drunk walk, 7 to 14 death (8 in 19) and 15 to 19 conversation (5
        /// in 19).
        /// </summary>
        public void StartTrafficStopBackupRequest_01()
        {
            GameFiber.StartNew(delegate
            {
                Game.DisplayHelp("Vehicle located. Render aid and assist in cleaning the scene.");
                state = EVehicleInDitchState.Investigating;
                // The player is within 20 units by now, so the route guidance is switched off.
                tempBlip_01.IsRouteEnabled = false;

                int randomInteraction = new Random().Next(1, 20);

                if (randomInteraction == 1)
                {
                    // State is set first; Process then watches the pursuit created just after and
                    // ends the call when it stops running.
                    state = EVehicleInDitchState.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);

                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }

                // Person will attack you with a random firearm
                else if (randomInteraction == 2)
                {
                    // The ped leaves the door open and this fiber waits until it is out, so the
                    // weapon and the fight task apply on foot.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();

                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);

                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }

                // Person will attack you with a random melee weapon
                else if (randomInteraction == 3) {
                    // Same wait as the firearm case; the weapon comes from the melee picker
                    // instead.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();

                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);

                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }

                // Person will drive away in car towards a random direction
                else if (randomInteraction == 4)
                {
                    // Speed 140 with a raw driving-flags value; the ped stays in the vehicle and
                    // state stays Investigating.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 140f, (VehicleDrivingFlags)262710);
                }

                // Person will get out of vehicle and "drunk walk" after
                else if (randomInteraction == 5)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // Loops the drunk walk clip as a secondary task once the ped is out of the
                    // car.
                    Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1.0f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);

                }

                // Person will get out of vehicle, arm themselves with a random firearm and chase the player
                else if (randomInteraction == 6)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // The ped gets a firearm before the fight task, which goes after the player on foot.
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }

                // Person dies from the crash
                else if (randomInteraction > 6 && randomInteraction < 15)
                {

                    // Health 0 kills the driver on arrival; as in every outcome except fleeing,
                    // the call stays open until the end-call key is pressed.
                    Person_01.Health = 0;
                }

                // Person will get out of vehicle and talk to the player
                else
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Face(Game.LocalPlayer.Character);
                    
                    // Next(1, 11) yields 1 to 10, and 10 falls through to the final else.
                    int quote = new Random().Next(1, 11);
                    if (quote == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Omg, that was awesome!", 10000);
                    }
                    else if (quote == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I swerves to avoid the kangaroo officer!", 10000);
                    }
                    else if (quote == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I need to go to a hospital ASAP.", 10000);
                    }
                    else if (quote == 4)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Who called you? I dont need your help.", 10000);
                    }
                    else if (quote == 5)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~This is going to cost a fortune!", 10000);
                    }
                    else if (quote == 6)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Please tow the car and get me a taxi officer.", 10000);
                    }
                    else if (quote == 7)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Noooo! I knew I shouldnt have trusted that used car dealership.", 10000);
                    }
                    else if (quote == 8)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I may be a tad drunk officer, whoops!", 10000);
                    }
                    else if (quote == 9)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I do not consent to your searching the vehicle.", 10000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I honestly am not sure how any of this happen officer.", 10000);
                    }
                    
                    
                    // Next(1, 18) yields 1 to 17; only 1 to 9 show an observation, so 8 of the 17
                    // rolls show none.
                    int randomNotification = new Random().Next(1, 18);
                    if (randomNotification == 1)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~o~dishonest ~w~and ~o~nervous.");
                    }
                    else if (randomNotification == 2)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~has some ~y~wounds ~w~to their arms and may need medical attention.");
                    }
                    else if (randomNotification == 3)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks like they are ~y~under the influence of some substance.");
                    }
                    else if (randomNotification == 4)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks like they are having ~y~withdrawals.");
                    }
                    else if (randomNotification == 5)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~has a ~o~large object ~w~in their pocket.");
                    }
                    else if (randomNotification == 6)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~is ~r~nervously reaching toward their pocket.");
                    }
                    else if (randomNotification == 7)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~is ~g~calm ~w~and seems ~g~honest.");
                    }
                    else if (randomNotification == 8)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~g~Bus driver ~w~seems ~o~nervous ~w~and ~o~dishonest.");
                    }
                    else if (randomNotification == 9)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~g~Bus driver ~w~seems ~o~nervous ~w~is emanating a ~y~strong odor.");
                    }

                    // Next(1, 5) yields 1 to 4. Values 1, 2 and 3 each append three items to the
                    // ped's searchPed metadata string; 4 matches no branch, so with chance 1 in 4
                    // nothing is added.
                    int randomPedSearch = new Random().Next(1, 5);
                    if (randomPedSearch == 1)
                    {
                        Person_01.Metadata.searchPed += "~y~Scale";
                        Person_01.Metadata.searchPed += "~y~Empty baggies";
                        Person_01.Metadata.searchPed += "~y~Wads of cash";
                    }
                    else if (randomPedSearch == 2)
                    {
                        Person_01.Metadata.searchPed += "~r~Knife";
                        Person_01.Metadata.searchPed += "~r~Stolen wallet";
                        Person_01.Metadata.searchPed += "~y~Wads of cash";
                    }
                    else if (randomPedSearch == 3)
                    {
                        Person_01.Metadata.searchPed += "~y~Scale";
                        Person_01.Metadata.searchPed += "~r~Stolen ID";
                        Person_01.Metadata.searchPed += "~y~Wads of cash";
                    }
                }
            });

        }

        /// <summary>
        /// Holds a position and a float with public fields and no logic; this class reads the float
        /// as the spawn heading, and VehicleInCanal builds a new instance from each entry it picks.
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

    }
}

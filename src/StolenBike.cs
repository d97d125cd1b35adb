/*
 * Runs a police callout in which a suspect on a randomly chosen motorbike or bicycle is spawned at
 * a street point near the player and driven around until the player closes in.
 * OnBeforeCalloutDisplayed picks the location, OnCalloutAccepted spawns the suspect, bike and
 * search blip, and Process checks distance, the pursuit and the end key on each tick. The shared
 * state field gates each step, and StartStolenBikeTask_01 rolls one of several reactions on a
 * separate game fiber. The static helpers pick random model and weapon names from fixed lists
 * using one shared Random.
 */
using System;

using System.Drawing;




using LSPD_First_Response.Engine.Scripting.Entities;



using Rage;

using Rage.Native;



using LSPD_First_Response.Mod.API;

using LSPD_First_Response.Mod.Callouts;



namespace SelraNo.Callouts

{
    [CalloutInfo("StolenBike", (CalloutProbability)1)]

    public class StolenBike : Callout

    {

        /// <summary>
        /// Drives Process: EnRoute until the player is within 20 units, then OnScene, then
        /// Investigating from the fiber, and Fleeing only when a pursuit was created.
        /// </summary>
        private EStolenBikeState state;

        private Ped Person_01;

        private Vehicle Vehicle_01;

        /// <summary>
        /// Assigned only on the fleeing branches; Process reads it only while state is Fleeing, so
        /// it is never queried unset.
        /// </summary>
        private LHandle Pursuit;

        private Vector3 SpawnPoint;

        /// <summary>
        /// Area blip offset from the suspect so it marks a zone to search rather than the exact
        /// position; removed on arrival or at End.
        /// </summary>
        private Blip SearchArea;

        private Persona Person_01_Persona;

        private string Vehicle_01_Name;



        /// <summary>
        /// Next(0, Length) excludes the upper bound, so with 12 names the index runs 0 to 11 and
        /// every model is equally likely.
        /// </summary>
        public static string GetUsableBike()

        {

            string[] bikeModels = { "bati2", "akuma", "bagger", "bati", "carbonrs", "faggio", "faggio2", "faggio3", "nemesis", "pcj", "sanchez", "sanchez2" };

            int randomIndex = _random.Next(0, bikeModels.Length);

            string randomBikeModel = bikeModels[randomIndex];

            return randomBikeModel;

        }



        /// <summary>
        /// Same uniform pick as GetUsableBike over the 7 bicycle names.
        /// </summary>
        public static string GetUsablePedalBike()

        {

            string[] bikeModels = { "bmx", "cruiser", "fixter", "scorcher", "tribike", "tribike2", "tribike3" };

            int randomIndex = _random.Next(0, bikeModels.Length);

            string randomPedalBikeModel = bikeModels[randomIndex];

            return randomPedalBikeModel;

        }



        /// <summary>
        /// Feeds behavior 4; the suspect gets the returned name as a new weapon.
        /// </summary>
        public static string GetRandomMeleeWeapon()

        {

            string[] meleeWeapons =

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



            int randomIndex = _random.Next(0, meleeWeapons.Length);

            string randomMeleeWeapon = meleeWeapons[randomIndex];

            return randomMeleeWeapon;

        }



        /// <summary>
        /// Feeds behaviors 1 and 6, so firearm and melee picks are kept separate from each other.
        /// </summary>
        public static string GetRandomWeapon()

        {

            string[] weaponModels =

            {

                "weapon_combatpistol",

                "weapon_pistol",

                "weapon_pistol50",

                "weapon_marksmanpistol",

                "weapon_doubleaction",

                "weapon_microsmg",

                "weapon_stungun",

                "weapon_pumpshotgun",

                "weapon_musket",

                "weapon_dbshotgun",

                "weapon_compactrifle",

                "weapon_tacticalrifle",

                "weapon_mg"

            };



            int randomIndex = _random.Next(0, weaponModels.Length);

            string randomweaponModel = weaponModels[randomIndex];

            return randomweaponModel;

        }



        public override bool OnBeforeCalloutDisplayed()

        {

            // Picks a random point 300 to 900 units from the player, then snaps it to the nearest
            // street so the vehicle spawns on a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));

            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);

            // A point within 100 units of the player is rejected, so the player never gets a
            // callout right next to them.
            AddMinimumDistanceCheck(100f, SpawnPoint);

            CalloutMessage = "Stolen Bike";

            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT SC_STOLEN_VEHICLE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();

        }



        public override bool OnCalloutAccepted()

        {

            Person_01 = new Ped(SpawnPoint);

            Person_01.IsPersistent = true;

            Person_01.BlockPermanentEvents = true;



            Random randomNumber = new Random();

            // Next(1, 3) returns 1 or 2, giving an even chance of a motorbike or a bicycle; the
            // chosen name is used both in the message and for spawning.
            int randomTypeBike = randomNumber.Next(1, 3);



            if (randomTypeBike == 1)

            {

                Vehicle_01_Name = GetUsableBike();

                Game.DisplayNotification(

                    "WEB_LOSSANTOSPOLICEDEPT",

                    "WEB_LOSSANTOSPOLICEDEPT",

                    "Dispatch",

                    "~y~Stolen Bike~w~",

                    $"Respond to the scene and locate the stolen motorcycle. Vehicle description is a ~y~{Vehicle_01_Name}."

                );

            }

            else

            {

                Vehicle_01_Name = GetUsablePedalBike();

                Game.DisplayNotification(

                    "WEB_LOSSANTOSPOLICEDEPT",

                    "WEB_LOSSANTOSPOLICEDEPT",

                    "Dispatch",

                    "~y~Stolen Pedal Bike~w~",

                    $"Respond to the scene and locate the stolen bicycle. Vehicle description is a ~y~{Vehicle_01_Name}."

                );

            }



            Vehicle_01 = new Vehicle(Vehicle_01_Name, SpawnPoint);

            Vehicle_01.IsPersistent = true;

            // Seat -1 is the driver seat, so the suspect is the one steering the bike.
            Person_01.WarpIntoVehicle(Vehicle_01, -1);



            // Returning false aborts the callout if either spawn failed, before anything else uses
            // these entities.
            if (!Person_01.Exists()) { return false; }

            if (!Vehicle_01.Exists()) { return false; }



            Person_01_Persona = Functions.GetPersonaForPed(Person_01);

            state = EStolenBikeState.EnRoute;



            // Offsetting by (50, 25, 0) from the suspect puts the blip centre away from the bike,
            // and its radius, alpha and scale make it a wide translucent zone with a GPS route.
            SearchArea = new Blip(

                Person_01.GetOffsetPosition(

                    new Vector3(50f, 25f, 0f)

                ), 20f

            );



            SearchArea.Alpha = 0.50f;

            SearchArea.Scale = 300f;

            SearchArea.Color = Color.Yellow;

            SearchArea.EnableRoute(Color.Yellow);

            Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30f, (VehicleDrivingFlags)1);



            Game.DisplayHelp($"Head to the scene and try to locate the stolen bike. Note: There is a chance the thief has escaped.");

            return base.OnCalloutAccepted();

        }



        public override void Process()

        {

            base.Process();



            // Moving to OnScene before starting the fiber stops this check from firing again on
            // later ticks and launching a second fiber.
            if (state == EStolenBikeState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) < 20f)

            {

                state = EStolenBikeState.OnScene;

                StartStolenBikeTask_01();

            }



            // Ends the callout only after a pursuit exists and LSPD:FR reports it finished, for
            // example once the suspect is arrested or lost.
            if (state == EStolenBikeState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))

            {

                End();

            }



            // The end key works in every state, so the player can always close the callout by
            // hand.
            if (Game.IsKeyDown(Settings.EndCall))

            {

                End();

            }

        }



        public override void End()

        {

            // Each cleanup step checks Exists, so ending after a failed spawn or after the blip
            // was already deleted skips those entities.
            base.End();



            if (Person_01.Exists()) { Person_01.Dismiss(); }

            if (Vehicle_01.Exists()) { Vehicle_01.Dismiss(); }

            if (SearchArea.Exists()) { SearchArea.Delete(); }



            Game.DisplayHelp("Callout ended.");

        }



        public void StartStolenBikeTask_01()

        {

            // Runs on its own GameFiber so the blocking WaitForCompletion in behavior 6 does not
            // stall Process.
            GameFiber.StartNew(delegate ()

            {

                state = EStolenBikeState.Investigating;



                if (SearchArea.Exists()) { SearchArea.Delete(); }



                Game.DisplayHelp("Stolen bike located, stop and aprehend the suspect. Approach with caution.");



                Random randomBehavior = new Random();

                // Next(1, 12) returns 1 to 11; values 1 to 6 each select one reaction and the 5
                // values 7 to 11 fall to the final branch.
                int pickRandomBehavior = randomBehavior.Next(1, 12);



                if (pickRandomBehavior == 1)

                {

                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);

                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }

                else if (pickRandomBehavior == 2)

                {

                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80f, (VehicleDrivingFlags)262710);

                }

                else if (pickRandomBehavior == 3)

                {

                    state = EStolenBikeState.Fleeing;

                    Pursuit = Functions.CreatePursuit();

                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);

                    Functions.AddPedToPursuit(Pursuit, Person_01);

                }

                else if (pickRandomBehavior == 4)

                {

                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);

                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }

                else if (pickRandomBehavior == 5)

                {

                    Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);

                    Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);

                }

                else if (pickRandomBehavior == 6)

                {

                    // Waits until the suspect has fully left the bike before arming them, so the
                    // fight starts on foot.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();

                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);

                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }

                else

                {

                    Random randomGoAgain = new Random();

                    // Another 50/50 roll: on 1 no new task is given, so the suspect keeps the
                    // cruise task set at acceptance; on 2 a pursuit starts. Fleeing overall comes
                    // out at 1/11 + 5/22, about 32%.
                    int pickRandomGoAgain = randomGoAgain.Next(1, 3);



                    if (pickRandomGoAgain == 1)

                    {

                    }

                    else

                    {

                        // Setting Fleeing lets Process end the callout once this pursuit stops
                        // running.
                        state = EStolenBikeState.Fleeing;

                        Pursuit = Functions.CreatePursuit();

                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);

                        Functions.AddPedToPursuit(Pursuit, Person_01);

                    }

                }

            });

        }



        /// <summary>
        /// Shared by all four static pickers, so quick successive calls draw from one sequence
        /// instead of each creating a fresh Random.
        /// </summary>
        private static Random _random = new Random();

        private static Random __random = new Random();

    }

}

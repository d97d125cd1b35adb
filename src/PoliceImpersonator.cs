/*
 * Runs a police-impersonator callout: before display it picks a street position near the player,
 * and on acceptance it spawns a persistent suspect driving a vehicle, adds search items to both,
 * and marks a yellow search area offset from the suspect. Process moves the state field from
 * EnRoute to OnScene once the player is within 50 units, refreshing the search area on a
 * background fiber every 40 seconds while the player is farther away. On arrival a second fiber
 * rolls a random reaction for the suspect. The callout ends when a pursuit it started stops
 * running or the end key is pressed, and End releases the entities and deletes the blips.
 */
using System;
using System.Drawing;
using System.Linq;
using Rage;
using Rage.Native;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using LSPD_First_Response.Engine.Scripting.Entities;

namespace SelraNo.Callouts
{
    [CalloutInfo("PoliceImpersonator", CalloutProbability.Low)]
    public class PoliceImpersonator : Callout
    {
        /// <summary>
        /// Starts at EnRoute on acceptance, becomes OnScene on arrival, and becomes Fleeing only in
        /// the pursuit branch of the arrival roll.
        /// </summary>
        private EPoliceImpersonatorState state;
        private Ped Person_01;
        private Vehicle Vehicle_01;
        /// <summary>
        /// Only created in the Fleeing branch, and Process only reads it while state is Fleeing.
        /// </summary>
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private Blip SearchArea;
        private Blip SuspectBlip;
        private Persona Person_01_Persona;
        /// <summary>
        /// Used as a flag: 1 lets Process schedule a search-area refresh, 0 while a refresh fiber
        /// is sleeping or after arrival, so at most one refresh is pending at a time.
        /// </summary>
        private int updating = 0;

        /// <summary>
        /// Weapon picks draw from _random and ped model picks from __random.
        /// </summary>
        private static Random _random = new Random();
        private static Random __random = new Random();
        /// <summary>
        /// True only from acceptance until arrival or End; a sleeping refresh fiber checks it so it
        /// does not move the search area after the suspect was found.
        /// </summary>
        private bool stillSearching = false;

        public static string GetRandomMeleeWeapon()
        {
            string[] Weapons = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer",
            "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            // Next's upper bound is exclusive, so index runs 0 to 9 over the ten names.
            int index = _random.Next(0, Weapons.Length);
            string Weapon = Weapons[index];
            return Weapon;
        }

        public static string GetRandomWeapon()
        {
            string[] Weapons = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol",
            "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun",
            "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            // Thirteen names give an index of 0 to 12.
            int index = _random.Next(0, Weapons.Length);
            string Weapon = Weapons[index];
            return Weapon;
        }

        public static string GetUsablePed()
        {
            string[] UsablePeds = { "s_m_y_airworker", "mp_s_m_armoured_01", "s_m_m_armoured_02", "s_m_y_blackops_03", "s_m_m_security_01",
            "s_m_m_ups_01"};
            int index = __random.Next(0, UsablePeds.Length);
            string UsablePed = UsablePeds[index];
            return UsablePed;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Takes a position around the player at a 700 unit range, then the next street
            // position from it, so the suspect spawns on a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(700f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 100f);
            // Keeps the callout from being offered while the player is already within 100 units of
            // the spawn point.
            AddMinimumDistanceCheck(100f, SpawnPoint);
            {
                CalloutMessage = "Police Impersonator";
                CalloutPosition = SpawnPoint;
                Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS SUSPECT_IS_01 WANTED_FOR_QUESTIONING_ABOUT_01 CRIME_DOMESTIC_DISTURBANCE_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            }
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {

            // Heading 0; the model comes from GetUsablePed.
            Person_01 = new Ped(GetUsablePed(), SpawnPoint, 0);
            Person_01.IsPersistent = true;
            // Stops the suspect from reacting to world events so it follows only the tasks given
            // here.
            Person_01.BlockPermanentEvents = true;
            // Picks a vehicle model from the settings list; the list must hold at least one entry
            // or the indexing throws.
            Vehicle_01 = new Vehicle(Settings.PoliceImpersonatorVehicle[Settings.rnd.Next(Settings.PoliceImpersonatorVehicle.Count)], SpawnPoint);
            Vehicle_01.IsPersistent = true;
            // Seat -1 is the driver's seat.
            Person_01.WarpIntoVehicle(Vehicle_01, -1);
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Police Impersonator~w~", "Locate and make contact with the suspect. Suspect has been last seen driving a ~y~" + Vehicle_01.Model.Name);
            {
                // Returns false before any blip, task or state is set up if either entity failed
                // to spawn.
                if (!EntityExtensions.Exists(Person_01))
                    return false;
                if (!EntityExtensions.Exists(Vehicle_01))
                    return false;

                Person_01_Persona = Functions.GetPersonaForPed(Person_01);
                // Uses the suspect's own persona so the registered owner matches the driver.
                Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);

                // Next(1, 5) yields 1 to 4; 1 to 3 append different item sets, and 4 adds none.
                int beh_index = new System.Random().Next(1, 5);
                if (beh_index == 1)
                {
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~r~Police Impersonation For Dummys Book";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~r~Stolen Handcuffs";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~r~Fake Badge";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~w~Rope";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~w~Ductape";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~r~Fugative Recovery Agent Vest";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~r~6000 Rounds of Ammo";
                    ((dynamic)Person_01.Metadata).searchPed += "~r~Illegal Firearm";
                }
                else if (beh_index == 2)
                {
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~r~Stolen Handcuffs";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~w~Mask";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~w~Rope";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~w~Ductape";
                    ((dynamic)Person_01.Metadata).searchPed += "~w~Condoms";
                }
                else if (beh_index == 3)
                {
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~r~Stolen Handcuffs";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~y~Taser";
                    ((dynamic)Vehicle_01.Metadata).searchVehicle += "~w~Ductape";
                }

                state = EPoliceImpersonatorState.EnRoute;
                // The blip is offset 50 and 25 units from the suspect so it does not mark the
                // suspect exactly.
                SearchArea = new Blip(Person_01.GetOffsetPosition(new Vector3(50f, 25f, 0f)), 20f);
                SearchArea.Alpha = 0.5f;
                SearchArea.Scale = 200f;
                SearchArea.Color = Color.Yellow;
                SearchArea.EnableRoute(Color.Yellow);
                // Arms the first search-area refresh in Process.
                updating = 1;
                Game.DisplayHelp("Conduct a traffic stop on the reported vehicle and investigate whether a crime was committed.");
                // Yields 1 to 11, so 9 of 11 draws reach the final branch and cruise at 30; draws
                // 1 and 2 cruise at 60 with different driving flags.
                int idlesearch = new System.Random().Next(1, 12);
                if (idlesearch == 1)
                {
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 60f, (VehicleDrivingFlags)262710);
                    
                }
                else if (idlesearch == 2)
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
        }

        public override void Process()
        {
            base.Process();
            // Fires only while updating is 1; setting it to 0 first keeps later ticks from
            // starting more fibers during the 40 second sleep.
            if (state == EPoliceImpersonatorState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) >= 50f && updating != 0)
            {
                updating = 0;
                GameFiber.StartNew(delegate
                {
                    // Sleeps 40000 ms, 40 seconds, on this fiber only, so the game keeps running.
                    GameFiber.Sleep(40000);
                    if(stillSearching == true)
                    {
                        // The blip may have been deleted by arrival or End during the sleep.
                        if (EntityExtensions.Exists(SearchArea))
                        {
                            SearchArea.DisableRoute();
                            SearchArea.Position = Person_01.GetOffsetPosition(new Vector3(50f, 25f, 0f));
                            SearchArea.EnableRoute(Color.Yellow);
                        }
                        Game.DisplayHelp("Search area has been updated.");
                    }
                    // Rearms Process so another refresh can be scheduled while still EnRoute.
                    updating = 1;
                }
                );
            }
            // Arrival check; stopping the search here lets a pending refresh fiber skip its
            // update.
            if (state == EPoliceImpersonatorState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) < 50f)
            {
                state = EPoliceImpersonatorState.OnScene;
                updating = 0;
                stillSearching = false;
                StartSuspiciousPersonTask_01();
            }
            // Once the pursuit from the Fleeing branch is over, the callout ends itself.
            if (state == EPoliceImpersonatorState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            if (Game.IsKeyDown(Settings.EndCall)) { End(); }
        }

        public override void End()
        {
            // Calls the base End before cleanup of the suspect, vehicle and blips.
            base.End();
            if (EntityExtensions.Exists(Person_01))
            {
                // Dismiss releases the entity so the game can clean it up instead of keeping it
                // persistent.
                Person_01.Dismiss();
            }
            if (EntityExtensions.Exists(Vehicle_01))
            {
                Vehicle_01.Dismiss();
            }
            if (EntityExtensions.Exists(SearchArea))
            {
                SearchArea.Delete();
            }
            if (EntityExtensions.Exists(SuspectBlip))
            {
                SuspectBlip.Delete();
            }
            // Makes any still-sleeping refresh fiber skip its search-area update.
            stillSearching = false;
            Game.DisplayHelp("Callout ended.");
        }

        public void StartSuspiciousPersonTask_01()
        {
            // Runs on its own fiber because several branches block on WaitForCompletion until the
            // suspect is out of the vehicle.
            GameFiber.StartNew(delegate
            {
                SuspectBlip = Person_01.AttachBlip();
                SuspectBlip.Color = Color.Red;
                SuspectBlip.IsRouteEnabled = false;
                SearchArea.DisableRoute();
                if (EntityExtensions.Exists(SearchArea))
                {
                    SearchArea.Delete();
                }
                Game.DisplayHelp("Vehicle located. Conduct a traffic stop on the reported vehicle and investigate whether a crime was committed.");
                // Gives the player a camera hint toward the suspect's vehicle when it is found.
                NativeFunction.Natives.SET_GAMEPLAY_COORD_HINT(Vehicle_01, 4000, 1500, 1500, 1);
                // Yields 1 to 79, but only 1 to 9 have branches, so each listed reaction has a 1
                // in 79 chance and the other 70 draws leave the suspect cruising as set at
                // acceptance.
                int beh_index = new System.Random().Next(1, 80);
                if (beh_index == 1)
                {
                    // Setting Fleeing lets Process end the callout once the pursuit stops running.
                    state = EPoliceImpersonatorState.Fleeing;
                    if (EntityExtensions.Exists(SuspectBlip))
                    {
                        SuspectBlip.Delete();
                    }
                    if (EntityExtensions.Exists(SearchArea))
                    {
                        SearchArea.Delete();
                    }
                    // The pursuit is made active for the player before the suspect is added to it.
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else if (beh_index == 2)
                {
                    // Keeps driving but at speed 140 with the other driving flags used at
                    // acceptance.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 140f, (VehicleDrivingFlags)262710);
                }
                else if (beh_index == 3)
                {
                    // Blocks this fiber until the suspect is out, so the weapon is given and the
                    // fight starts on foot.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // 500 rounds, equipped at once.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (beh_index == 4)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (beh_index == 5)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                }
                else if (beh_index == 6)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // Stays in the vehicle, armed, and chases the player.
                    Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);
                }
                else if (beh_index == 7)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // A duration of -1 keeps the aim task going with no time limit.
                    Person_01.Tasks.AimWeaponAt(Game.LocalPlayer.Character, -1);
                }
                else if (beh_index == 8)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Tasks.Wander();
                    // The drunk walk runs as a looping secondary task on top of the wander task.
                    Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1.0f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                }
                else if (beh_index == 9)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // Armed but wandering, with no task against the player.
                    Person_01.Tasks.Wander();
                }
            }
           );
        }
    }
}

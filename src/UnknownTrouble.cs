/*
 * Runs an "Unknown Trouble" callout for LSPD First Response. It picks a street point near the
 * player, spawns two or three peds there and sometimes one or two vehicles, and plays one randomly
 * chosen scene among them once the player arrives. OnBeforeCalloutDisplayed fixes SpawnPoint, and
 * OnCalloutAccepted spawns the entities for one of three setups and sets the EnRoute state.
 * Process is then called repeatedly: it moves to OnScene and starts the scene fiber, or ends the
 * call. The scene runs on its own GameFiber and shares the ped, vehicle, Pursuit and state fields
 * with Process and End; End dismisses whatever still exists.
 */
using System;
using System.Drawing;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPD First Response under this name at low probability, so it is
    /// one of the callouts the mod can offer the player.
    /// </summary>
    [CalloutInfo("UnknownTrouble", CalloutProbability.Low)]
    public class UnknownTrouble : Callout
    {
        /// <summary>
        /// Progress of the call: EnRoute after acceptance, OnScene once the player is within 150
        /// units, and Fleeing only in scenes that create a pursuit. Process reads it and the scene
        /// fiber writes it.
        /// </summary>
        private EUnknownTroubleState state;

        /// <summary>
        /// The two peds spawned in every setup; every scene uses both.
        /// </summary>
        private Ped Person_01;
        private Ped Person_02;
        /// <summary>
        /// Spawned only when calloutType is 3; the scenes touch it only in that branch.
        /// </summary>
        private Ped Person_03;

        /// <summary>
        /// Which setup OnCalloutAccepted chose: 1 is two peds only, 2 adds one vehicle, 3 adds a
        /// third ped and a second vehicle. StartUnknownTroubleTask_01 branches on it.
        /// </summary>
        private int calloutType = 0;
        /// <summary>
        /// Vehicle_01 exists for setups 2 and 3, and Vehicle_02 only for setup 3.
        /// </summary>
        private Vehicle Vehicle_01;
        private Vehicle Vehicle_02;

        /// <summary>
        /// Set only by scenes that start a pursuit; Process polls it only while state is Fleeing.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// Street position chosen before the callout is shown; all entities spawn here, and it is
        /// also the callout's reported position.
        /// </summary>
        private Vector3 SpawnPoint;

        /// <summary>
        /// Large translucent route blip that guides the player to the area; End deletes it.
        /// </summary>
        private Blip SearchArea;


        /// <summary>
        /// Shared generator for the three pickers below. The scene rolls instead build a new Random
        /// each time.
        /// </summary>
        private static Random _random = new Random();
        
        /// <summary>
        /// Returns a random vehicle model name from a fixed list of 24. OnCalloutAccepted passes it
        /// straight to the Vehicle constructor.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] usableVehicles = new string[] { "glendale", "sadler", "adder", "baller", "bison", "buffalo", "bus", "elegy2", "flatbed", "granger", "rancherxl", "regina", "taco", "mule3", "windsor", "feltzer3", "trash", "tourbus", "sentinel", "sabregt", "pony", "mule", "landstalker", "journey" };
            // The upper bound of Random.Next is exclusive, so the index runs 0 to 23 and every
            // entry can be picked with equal chance.
            int index = _random.Next(0, usableVehicles.Length);
            return usableVehicles[index];
        }
        
        /// <summary>
        /// Picks one of 10 hand-weapon names at random; scenes pass the result to
        /// Inventory.GiveNewWeapon.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] meleeWeapons = new string[] { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            int index = _random.Next(0, meleeWeapons.Length);
            return meleeWeapons[index];
        }

        /// <summary>
        /// Picks one of 13 firearm or stun weapon names at random, in the same way as the melee
        /// picker.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons = new string[] { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            int index = _random.Next(0, weapons.Length);
            return weapons[index];
        }



        /// <summary>
        /// Runs before the player sees the offer. It fixes SpawnPoint, shows the area, and returns
        /// the base result to decide whether the offer goes ahead.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            // Around(250f, 900f) takes a point 250 to 900 units from the player, and
            // GetNextPositionOnStreet snaps it to a road so vehicles can spawn there.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(250f, 900f));
            // Shows a 30-unit circle on the map while the offer is pending.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);

            // Adds a check that the spawn point is at least 150 units from the player, which
            // matches the 150-unit arrival radius Process uses.
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "Unknown Trouble";

            // The scanner audio names no crime and only asks units to patrol, which fits a call
            // with no details.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS POSSIBLE_DISTURBANCE REMAIN_IN_THE_AREA PROCEED_WITH_PATROL IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            // Setting CalloutPosition lets LSPD First Response report the call at the same point
            // the entities use.
            CalloutPosition = SpawnPoint;
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Runs when the player accepts. It spawns the entities for a random setup and returns
        /// false if any needed one failed to appear, so the callout stops before the scene starts.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Unknown Trouble~w~", "Dispatch was provided little to no information. Respond to the scene to investigate.");
            Game.DisplayHelp("Head to the location and patrol the area to investigate the 911 call.");

            // Both peds spawn at SpawnPoint. IsPersistent keeps the game from cleaning them up
            // before End dismisses them, and BlockPermanentEvents stops them from reacting to
            // world events on their own, so only the scene's tasks drive them.
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            Person_02 = new Ped(SpawnPoint);
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;

            // Next(1, 4) yields 1, 2 or 3 with equal chance, so each setup comes up about a third
            // of the time. The final else therefore covers only 3.
            int num1 = new Random().Next(1, 4);

            if (num1 == 1)
            {
                calloutType = 1;
            }
            else if (num1 == 2)
            {
                calloutType = 2;

                // The vehicle spawns on the same point as the peds. The scenes that need the peds
                // inside warp them in.
                Vehicle_01 = new Vehicle(GetUsableVehicle(), SpawnPoint);
                Vehicle_01.IsPersistent = true;
            }

            else
            {
                calloutType = 3;

                // Setup 3 adds a third persistent ped and two vehicles.
                Person_03 = new Ped(SpawnPoint);
                Person_03.IsPersistent = true;
                Person_03.BlockPermanentEvents = true;

                Vehicle_01 = new Vehicle(GetUsableVehicle(), SpawnPoint);
                Vehicle_01.IsPersistent = true;

                // The second vehicle is placed 4.8 units along the first one's local Y axis, so
                // the two do not spawn in the same spot.
                Vehicle_02 = new Vehicle(GetUsableVehicle(), Vehicle_01.GetOffsetPosition(new Vector3(0f, 4.8f, 0f)));
                Vehicle_02.IsPersistent = true;
            }


            // Each setup checks only the entities it created. Returning false keeps a scene from
            // running against a ped or vehicle that never appeared.
            if (!Person_01.Exists()) return false;
            if (!Person_02.Exists()) return false;
            if (calloutType == 2)
            {
                if (!Vehicle_01.Exists()) return false;
            }
            if (calloutType == 3)
            {
                if (!Person_03.Exists()) return false;
                if (!Vehicle_01.Exists()) return false;
                if (!Vehicle_02.Exists()) return false;
            }


            // EnRoute arms the distance check in Process. The scene does not start until the
            // player comes near.
            state = EUnknownTroubleState.EnRoute;


            // The blip centre is 50 units off Person_01, so the circle marks an area around the
            // peds rather than their exact spot, and the player still has to search. The radius is
            // 20 and the scale is 300, shown half transparent in yellow with a route.
            SearchArea = new Blip(Person_01.GetOffsetPosition(new Vector3(50f, 0f, 0f)), 20f);
            SearchArea.Alpha = 0.5f;
            SearchArea.Scale = 300f;
            SearchArea.Color = Color.Yellow;
            SearchArea.EnableRoute(Color.Yellow);



            // Returns the base acceptance result once all entities and the blip are set up.
            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Called repeatedly while the callout runs. It handles the move to OnScene, the end of a
        /// pursuit, and the manual end key.
        /// </summary>
        public override void Process()
        {
            // Keeps the base callout's per-tick handling in place before this callout's own
            // checks.
            base.Process();

            // The EnRoute check plus the immediate change to OnScene make sure the scene fiber
            // starts only once, however many ticks the player stays within 150 units.
            if (state == EUnknownTroubleState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 150f)
            {
                state = EUnknownTroubleState.OnScene;
                StartUnknownTroubleTask_01();
            }

            // Only the Fleeing state watches the pursuit; each scene sets Fleeing where it makes
            // the pursuit.
            if (state == EUnknownTroubleState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                // The pursuit is over, so the callout closes and cleans up.
                End();
            }

            // Settings.EndCall is the configured end key; pressing it ends the call at any stage.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }

        }

        /// <summary>
        /// Ends the callout, then releases the spawned entities. Dismiss hands each remaining ped
        /// and vehicle back to the game rather than deleting it, and the blip is deleted outright.
        /// </summary>
        public override void End()
        {
            // The base End runs first, and the cleanup below follows in this method.
            base.End();

            // Each entity is checked with Exists before Dismiss, because peds may have died,
            // vehicles may be gone, and Person_03 and the vehicles are only created in some
            // setups.
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }

            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }

            if (Person_03.Exists())
            {
                Person_03.Dismiss();
            }

            if (Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }

            if (Vehicle_02.Exists())
            {
                Vehicle_02.Dismiss();
            }

            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }



            // Tells the player the call is over, whether it ended by pursuit, by key, or by
            // another path through End.
            Game.DisplayHelp("Callout ended.");

        }




        /// <summary>
        /// Plays one random scene for the chosen setup. Process calls it once on the change to
        /// OnScene. Scenes that start a pursuit set state to Fleeing, which lets Process end the
        /// call when the pursuit stops.
        /// </summary>
        public void StartUnknownTroubleTask_01()
        {
            // A separate GameFiber lets the scenes sleep for up to 52 seconds without blocking
            // Process or the game.
            GameFiber.StartNew(delegate
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Unknown Trouble~w~", "Dispatch was provided little to no information. Patrol the area to find out if anything illegal has occured.");

                // Each setup rolls Next(1, 20), which gives 1 to 19. Values 1 to 5 pick a set
                // scene, and the other 14 go to a second roll, so most calls land in the nested
                // branches.
                if (calloutType == 1)
                {
                    // For example, a roll of 3 makes the two peds fight each other after ten
                    // seconds, and a roll of 12 falls to the Next(1, 8) roll below.
                    int num4 = new Random().Next(1, 20);

                    if (num4 == 1)
                    {
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";

                        Person_01.Tasks.Wander();
                        Person_02.Tasks.Wander();
                        // The peds wander for 45 seconds, so the player has time to find them.
                        // Only then are they armed and set on the player.
                        GameFiber.Sleep(45000);
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        // Putting both peds in "Hostiles" and setting that group to Hate against
                        // "COP" and "PLAYER" makes them treat police and the player as enemies.
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }
                    else if (num4 == 2)
                    {
                        Person_01.Tasks.Wander();
                        Person_02.Tasks.Wander();

                        // After 12 seconds Person_02's health is set to 0. Person_01 gets a hand
                        // weapon, waits another 40 seconds, then attacks the player: about 52
                        // seconds in total.
                        GameFiber.Sleep(12000);

                        Person_02.Health = 0;

                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        GameFiber.Sleep(40000);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (num4 == 3)
                    {
                        Person_01.Tasks.Wander();
                        Person_02.Tasks.Wander();

                        GameFiber.Sleep(10000);

                        // Each ped is tasked to fight the other, so they fight each other rather
                        // than the player.
                        Person_01.Tasks.FightAgainst(Person_02);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (num4 == 4)
                    {
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        // A -1 timeout keeps the aim and hands-up tasks going with no set end,
                        // holding a standoff until something else changes the peds.
                        Person_01.Tasks.AimWeaponAt(Person_02, -1);
                        Person_02.Tasks.PutHandsUp(-1, Person_01);
                    }
                    else if (num4 == 5)
                    {

                        // The group is set before the delay, but the Hate relationships are set
                        // only after the weapons at the end of this branch.
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";


                        Person_01.Tasks.Wander();
                        Person_02.Tasks.Wander();
                        // The drunk walk plays as a looping secondary task over Wander, so the
                        // peds keep walking with the stagger.
                        Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                        Person_02.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                        GameFiber.Sleep(25000);

                        // ClearImmediately drops the wander and drunk animation at once, so the
                        // fight task that follows is not blended with them.
                        Person_01.Tasks.ClearImmediately();
                        Person_02.Tasks.ClearImmediately();

                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }
                    else
                    {
                        // Next(1, 8) gives 1 to 7. Values 1 to 5 pick a scene, and 6 and 7 both
                        // fall to the plain wander branch.
                        int num10 = new Random().Next(1, 8);

                        if (num10 == 1)
                        {
                            Person_02.Health = 0;
                            // The pursuit is created and given to the player first. Then Person_01
                            // is added, and only then is Fleeing set, so Process checks a pursuit
                            // that already has its suspect.
                            Pursuit = Functions.CreatePursuit();
                            Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                            Functions.AddPedToPursuit(Pursuit, Person_01);
                            // Switching to Fleeing hands the end of the call to Process, which
                            // ends it once the pursuit is no longer running.
                            state = EUnknownTroubleState.Fleeing;
                        }
                        else if (num10 == 2)
                        {
                            // The peds are armed while wandering but get no task against anyone;
                            // they only carry weapons.
                            Person_01.Tasks.Wander();
                            Person_02.Tasks.Wander();

                            Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                            Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        }
                        else if (num10 == 3)
                        {
                            Person_01.Tasks.Wander();
                            Person_02.Tasks.Wander();
                            Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                            Person_02.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                        }
                        else if (num10 == 4)
                        {
                            Person_01.Tasks.FightAgainst(Person_02);
                            Person_02.Tasks.FightAgainst(Person_01);
                        }
                        else if (num10 == 5)
                        {
                            // Person_01 wanders drunk and armed, and Person_02's health is set to
                            // 0 straight away.
                            Person_01.Tasks.Wander();
                            Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                            Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                            Person_02.Health = 0;
                        }
                        else
                        {
                            // The default scene for rolls 6 and 7: both peds just wander, with
                            // nothing illegal happening.
                            Person_01.Tasks.Wander();
                            Person_02.Tasks.Wander();
                        }
                    }
                }
                else if (calloutType == 2)
                {
                    // The vehicle setup uses the same 1 to 19 roll; 6 to 19 go to a Next(1, 5)
                    // roll below.
                    int num4 = new Random().Next(1, 20);

                    if (num4 == 1)
                    {
                        // Seat -1 is the driver seat and 0 the front passenger seat, so Person_01
                        // drives and Person_02 rides beside.
                        Person_01.WarpIntoVehicle(Vehicle_01, -1);
                        Person_02.WarpIntoVehicle(Vehicle_01, 0);

                        Person_01.Health = 0;
                        Person_02.Health = 0;



                        // Door index 0 is opened on Vehicle_01 after both occupants' health is set
                        // to 0.
                        NativeFunction.Natives.SetVehicleDoorOpen(Vehicle_01, 0, true, true);
                    }
                    else if (num4 == 2)
                    {
                        Person_01.WarpIntoVehicle(Vehicle_01, -1);
                        Person_02.WarpIntoVehicle(Vehicle_01, 0);

                        GameFiber.Sleep(12000);

                        // Fleeing is set with the pursuit, so Process checks it only once it exists.
                        state = EUnknownTroubleState.Fleeing;
                        Pursuit = Functions.CreatePursuit();

                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                        Functions.AddPedToPursuit(Pursuit, Person_02);

                        // These calls set "Hostiles" to hate cops and the player. Person_01 and
                        // Person_02 are not put in that group in this branch.
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);


                    }
                    else if (num4 == 3)
                    {
                        // The peds join "Hostiles" here, but this branch does not set that group's
                        // relationships.
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";


                        Person_01.WarpIntoVehicle(Vehicle_01, -1);
                        Person_02.WarpIntoVehicle(Vehicle_01, 0);

                        // The pair stay in the car for 20 seconds, then leave it with the doors
                        // open, take firearms, and attack the player.
                        GameFiber.Sleep(20000);

                        Person_01.Tasks.LeaveVehicle(LeaveVehicleFlags.LeaveDoorOpen);
                        Person_02.Tasks.LeaveVehicle(LeaveVehicleFlags.LeaveDoorOpen);


                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (num4 == 4)
                    {
                        Person_01.WarpIntoVehicle(Vehicle_01, -1);
                        Person_02.WarpIntoVehicle(Vehicle_01, 0);
                        // Person_01 is told to cruise at speed 10 with the Reverse driving flag,
                        // with Person_02 as passenger.
                        Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 10.0f, VehicleDrivingFlags.Reverse);
                    }
                    else if (num4 == 5)
                    {
                        Person_01.WarpIntoVehicle(Vehicle_01, -1);
                        Person_01.Health = 0;

                        Person_02.WarpIntoVehicle(Vehicle_01, 0);
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    }
                    else
                    {
                        // Next(1, 5) gives 1 to 4. Values 1 to 3 pick a scene, and 4 goes to the
                        // final else.
                        int num11 = new Random().Next(1, 5);

                        if (num11 == 1)
                        {
                            Pursuit = Functions.CreatePursuit();
                            Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                            Functions.AddPedToPursuit(Pursuit, Person_01);
                            Functions.AddPedToPursuit(Pursuit, Person_02);
                            state = EUnknownTroubleState.Fleeing;

                            // The pursuit is already live, and Fleeing is set before this sleep.
                            // If the pursuit ends during the 30 seconds, Process can end the call
                            // before the engine change below.
                            GameFiber.Sleep(30000);
                            Vehicle_01.EngineHealth = -1f;
                        }
                        else if (num11 == 2)
                        {
                            // The peds turn to face each other, then start fighting after 8
                            // seconds.
                            Person_01.Face(Person_02);
                            Person_02.Face(Person_01);
                            GameFiber.Sleep(8000);
                            Person_01.Tasks.FightAgainst(Person_02);
                            Person_02.Tasks.FightAgainst(Person_01);
                        }
                        else if (num11 == 3)
                        {
                            Person_01.WarpIntoVehicle(Vehicle_01, -1);
                            Person_02.WarpIntoVehicle(Vehicle_01, 0);
                            // The pair drive off with traffic at speed 30. After 20 seconds the
                            // fuel tank is punctured, the engine health is set to -1, and both
                            // peds' health is set to 0.
                            Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30f, VehicleDrivingFlags.FollowTraffic);

                            GameFiber.Sleep(20000);
                            Vehicle_01.PunctureFuelTank();
                            Vehicle_01.EngineHealth = -1f;
                            Person_01.Health = 0;
                            Person_02.Health = 0;
                        }
                        else
                        {
                            // Person_01 sits dead in a disabled car, while Person_02 is armed with
                            // a hand weapon and told to react to Person_01 and flee.
                            Person_01.WarpIntoVehicle(Vehicle_01, -1);
                            Vehicle_01.EngineHealth = -1f;
                            Person_01.Health = 0;
                            Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                            Person_02.Tasks.ReactAndFlee(Person_01);
                        }

                    }
                }
                else if (calloutType == 3)
                {
                    // The two-vehicle setup uses the same 1 to 19 roll; 6 to 19 go to a Next(1, 5)
                    // roll below.
                    int num4 = new Random().Next(1, 20);

                    if (num4 == 1)
                    {
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.AimWeaponAt(Person_03, -1);
                        Person_02.Tasks.AimWeaponAt(Person_03, -1);
                        Person_03.Tasks.PutHandsUp(-1, Person_01);

                        // The armed pair hold Person_03 at gunpoint for 16 seconds, then a pursuit
                        // starts with both of them as suspects.
                        GameFiber.Sleep(16000);

                        Pursuit = Functions.CreatePursuit();
                        // Fleeing is set before the pursuit is given to the player and the peds
                        // are added. Process runs on another fiber and watches the pursuit from
                        // this point.
                        state = EUnknownTroubleState.Fleeing;

                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                        Functions.AddPedToPursuit(Pursuit, Person_02);
                    }
                    else if (num4 == 2)
                    {
                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Person_02);
                        Person_02.Tasks.FightAgainst(Person_01);

                        Person_03.Health = 0;
                    }
                    else if (num4 == 3)
                    {
                        // Each ped drives their own vehicle at speed 80 with flags that allow
                        // wrong-way and median driving, and Person_03's health is set to 0 at the
                        // scene.
                        Person_01.WarpIntoVehicle(Vehicle_01, -1);
                        Person_02.WarpIntoVehicle(Vehicle_02, -1);

                        Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80.0f, VehicleDrivingFlags.AllowMedianCrossing | VehicleDrivingFlags.AllowWrongWay | VehicleDrivingFlags.DriveAroundObjects | VehicleDrivingFlags.DriveAroundPeds | VehicleDrivingFlags.DriveAroundVehicles | VehicleDrivingFlags.YieldToCrossingPedestrians);
                        Person_02.Tasks.CruiseWithVehicle(Vehicle_02, 80.0f, VehicleDrivingFlags.AllowMedianCrossing | VehicleDrivingFlags.AllowWrongWay | VehicleDrivingFlags.DriveAroundObjects | VehicleDrivingFlags.DriveAroundPeds | VehicleDrivingFlags.DriveAroundVehicles | VehicleDrivingFlags.YieldToCrossingPedestrians);

                        Person_03.Health = 0;

                    }
                    else if (num4 == 4)
                    {
                        // Person_03 is placed in a separate "Friendly" group, and only "Hostiles"
                        // gets the Hate relationships below.
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";

                        Person_03.RelationshipGroup = "Friendly";

                        Person_01.WarpIntoVehicle(Vehicle_01, -1);
                        Person_02.WarpIntoVehicle(Vehicle_01, 0);
                        Person_03.WarpIntoVehicle(Vehicle_02, -1);

                        // Person_03's health is set to 0 in the second vehicle and its engine is
                        // disabled. This leaves a scene behind while the first car, after 6
                        // seconds, chases the player and its passenger fights.
                        Person_03.Health = 0;

                        Vehicle_02.EngineHealth = -1f;

                        // During this 6-second wait the peds have only their seats and no task.
                        GameFiber.Sleep(6000);

                        Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }
                    else if (num4 == 5)
                    {
                        Person_01.Tasks.FightAgainst(Person_02);
                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);

                        Person_02.Tasks.FightAgainst(Person_01);
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);

                        Person_03.Tasks.FightAgainst(Person_02);
                        Person_03.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    }
                    else
                    {
                        // Next(1, 5) gives 1 to 4; 4 goes to the final else, where both cars drive
                        // off.
                        int num10 = new Random().Next(1, 5);

                        if (num10 == 1)
                        {
                            Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                            // Person_01 stays on foot with a gun, and Person_02 takes the wheel of
                            // Vehicle_01. Both join the pursuit, so it covers a foot suspect and a
                            // driver.
                            Person_02.WarpIntoVehicle(Vehicle_01, -1);

                            Pursuit = Functions.CreatePursuit();
                            state = EUnknownTroubleState.Fleeing;

                            Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                            Functions.AddPedToPursuit(Pursuit, Person_01);
                            Functions.AddPedToPursuit(Pursuit, Person_02);

                            Person_03.WarpIntoVehicle(Vehicle_02, -1);
                            Person_03.Health = 0;
                            Vehicle_02.EngineHealth = -1f;

                            // Door 0 of Vehicle_01 is opened, though Person_02 sits in that car's
                            // driver seat.
                            NativeFunction.Natives.SetVehicleDoorOpen(Vehicle_01, 0, true, true);
                        }
                        else if (num10 == 2)
                        {
                            Person_01.Tasks.FightAgainst(Person_02);
                            Person_02.Tasks.FightAgainst(Person_01);
                            Person_03.Tasks.FightAgainst(Person_02);

                            // These door calls pass -1 as the door index on both vehicles while
                            // the three peds fight.
                            NativeFunction.Natives.SetVehicleDoorOpen(Vehicle_01, -1, true, true);
                            NativeFunction.Natives.SetVehicleDoorOpen(Vehicle_02, -1, true, true);

                        }
                        else if (num10 == 3)
                        {
                            Person_01.Tasks.Wander();
                            Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                            Person_02.Tasks.Wander();
                            Person_02.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                            Person_03.Tasks.Wander();

                            NativeFunction.Natives.SetVehicleDoorOpen(Vehicle_01, -1, true, true);
                        }
                        else
                        {
                            // Person_01 drives Vehicle_01 alone, and Person_02 drives Vehicle_02
                            // with Person_03 beside. Both cars cruise with traffic at speed 40,
                            // and no pursuit or state change follows.
                            Person_01.WarpIntoVehicle(Vehicle_01, -1);
                            Person_02.WarpIntoVehicle(Vehicle_02, -1);
                            Person_03.WarpIntoVehicle(Vehicle_02, 0);

                            Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 40f, VehicleDrivingFlags.FollowTraffic);
                            Person_02.Tasks.CruiseWithVehicle(Vehicle_02, 40f, VehicleDrivingFlags.FollowTraffic);
                        }
                    }
                }
            });
        }
    }
}

/*
 * A callout that reports possible gunfire at a random street point, spawns three persistent
 * pedestrians there and routes the player to a yellow search area around them.
 * OnBeforeCalloutDisplayed picks SpawnPoint, which OnCalloutAccepted then uses to create the peds
 * and the blip, so the two must run in that order. Process polls each tick: once the player is
 * within 150 units it switches to OnScene and starts a fiber that plays one of seven random
 * scenarios with the three peds. End, reached by key press or a finished pursuit, aborts that
 * fiber and releases the peds and the blip.
 */
using System;
using Rage;
using LSPD_First_Response;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;

namespace SelraNo.Callouts
{
    [CalloutInfo("ShotSpotter", CalloutProbability.Medium)]
    public class ShotSpotter : Callout
    {
        /// <summary>
        /// Drives Process; EnRoute is set on accept and OnScene once the player arrives, so the
        /// scenario fiber is started only once.
        /// </summary>
        private EShotSpotterState state;
        private Ped Person_01;
        private Ped Person_02;
        private Ped Person_03;
        private LHandle Pursuit;
        /// <summary>
        /// Shared by the three static pickers; Next(0, Length) has an exclusive upper bound, so
        /// every index it returns is valid (24 vehicles give 0..23).
        /// </summary>
        private static Random _random = new Random();
        private Vector3 SpawnPoint;
        private Blip SearchArea;
        /// <summary>
        /// Kept so End can abort the scenario if it is still sleeping or running.
        /// </summary>
        private GameFiber ScenarioFiber;

        public static string GetUsableVehicle()
        {
            var vehicles = new[] { "glendale", "sadler", "adder", "baller", "bison", "buffalo", "bus", "elegy2", "flatbed", "granger", "rancherxl", "regina", "taco", "mule3", "windsor", "feltzer3", "trash", "tourbus", "sentinel", "sabregt", "pony", "mule", "landstalker", "journey" };
            int num = _random.Next(0, vehicles.Length);
            return vehicles[num];
        }

        public static string GetRandomMeleeWeapon()
        {
            var weapons = new[] { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            int num = _random.Next(0, weapons.Length);
            return weapons[num];
        }

        public static string GetRandomWeapon()
        {
            var weapons = new[] { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            int num = _random.Next(0, weapons.Length);
            return weapons[num];
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Around(250, 900) gives a point 250 to 900 units from the player, which is then
            // snapped to the nearest street.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(250.0f, 900.0f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // The 150-unit minimum matches the on-scene distance in Process, so an offered callout
            // starts with the player outside the trigger range.
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "Shot Spotter Alert";
            CalloutPosition = SpawnPoint;
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT CRIME_ASSAULT_01 IN_OR_ON_POSITION OUTRO_03", this.SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~r~Shot Spotter Alert~w~", "Reports of possible shots fired in area.");
            // Persistence keeps the game from cleaning the peds up, and blocking permanent events
            // keeps them on their assigned tasks instead of reacting on their own.
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            // Offsets are in the previous ped's local space, so the three stand about 3 units
            // apart in a small cluster, all facing heading 20.
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(3f, 0f, 0f)), 20f);
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;
            Person_03 = new Ped(Person_02.GetOffsetPosition(new Vector3(3f, 2f, 0f)), 20f);
            Person_03.IsPersistent = true;
            Person_03.BlockPermanentEvents = true;
            // If any ped failed to spawn, returning false rejects the callout before the state or
            // the blip is set up.
            if (!Person_01.Exists()) return false; else if (!Person_02.Exists()) return false; else if (!Person_03.Exists()) return false;
            state = EShotSpotterState.EnRoute;
            // The blip is centred 50 units off Person_01 rather than on them, so it marks an area
            // to search instead of the exact position.
            SearchArea = new Blip(Person_01.GetOffsetPosition(new Vector3(50f, 0f, 0f)), 20f);
            SearchArea.Alpha = 0.5f;
            SearchArea.Scale = 300f;
            SearchArea.Color = System.Drawing.Color.Yellow;
            SearchArea.EnableRoute(System.Drawing.Color.Yellow);
            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();
            // Person_01 is the reference for arrival; setting OnScene before starting the fiber
            // keeps later ticks from starting it again.
            if (state == EShotSpotterState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 150f)
            {
                state = EShotSpotterState.OnScene;
                StartStreetFightTask_01();
            }
            // Ends the callout once a pursuit in the Fleeing state is no longer running.
            if (state == EShotSpotterState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            // The configured end key can close the callout at any point, including before arrival.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            base.End();
            // Aborting first stops a sleeping scenario from waking and tasking peds that have
            // already been dismissed.
            if (ScenarioFiber != null && ScenarioFiber.IsAlive)
            {
                ScenarioFiber.Abort();
            }
            if (Person_01.Exists())
            {
                // Dismiss releases each ped back to the game, undoing the persistence set on
                // accept.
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
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }
            Game.DisplayHelp("Callout ended.");
        }

        public void StartStreetFightTask_01()
        {
            // GameFiber.Sleep yields to the game instead of blocking it, which is why the
            // scenario's timed steps run in their own fiber.
            ScenarioFiber = GameFiber.StartNew(delegate ()
            {
                Game.DisplayHelp("Search for the suspects.");
                // Next(1, 8) returns 1 to 7; 1 and the fall-through 7 play the same ambush, so
                // that outcome has a 2 in 7 chance and each other case 1 in 7.
                int num = new Random().Next(1, 8);
                if (num == 1)
                {
                    // Ambush: the peds join the Hostiles group and wander for 45 seconds, then
                    // each gets a random gun with 500 rounds equipped and attacks the player.
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";
                    Person_03.RelationshipGroup = "Hostiles";
                    Person_01.Tasks.Wander();
                    Person_02.Tasks.Wander();
                    Person_03.Tasks.Wander();
                    GameFiber.Sleep(45000);
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_03.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    // Hostiles are set to hate both cops and the player, so other officers are
                    // drawn into the fight as well.
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    return;
                }
                if (num == 2)
                {
                    // Setting Health to 0 kills Person_02 on the spot, leaving a body; after 12
                    // seconds Person_01 is armed and 4 seconds later turns on Person_03, who
                    // flees.
                    Person_02.Health = 0;
                    Person_01.Tasks.Wander();
                    Person_03.Tasks.Wander();
                    GameFiber.Sleep(12000);
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    GameFiber.Sleep(4000);
                    Person_01.Tasks.FightAgainst(Person_03);
                    Person_03.Tasks.ReactAndFlee(Person_01);
                    return;
                }
                if (num == 3)
                {
                    Person_01.Tasks.Wander();
                    // Two peds are killed at once, and after 12 seconds the armed Person_01 is
                    // tasked to flee from Person_03.
                    Person_02.Health = 0;
                    Person_03.Health = 0;
                    GameFiber.Sleep(12000);
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.ReactAndFlee(Person_03);
                    return;
                }
                if (num == 4)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // Standoff: a duration of -1 keeps the aim and the raised hands going with no
                    // time limit until another task replaces them.
                    Person_01.Tasks.AimWeaponAt(Person_02, -1);
                    Person_02.Tasks.PutHandsUp(-1, Person_01);
                    Person_03.Tasks.PutHandsUp(-1, Person_01);
                    return;
                }
                if (num == 5)
                {
                    Person_01.Tasks.Wander();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.Wander();
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_03.Tasks.Wander();
                    Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    GameFiber.Sleep(3000);
                    // All three are armed while wandering; after 3 seconds Person_01 and Person_02
                    // fight each other and Person_03 joins against Person_01.
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                    Person_03.Tasks.FightAgainst(Person_01);
                    return;
                }
                if (num == 6)
                {
                    Person_01.Tasks.Wander();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.Wander();
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_03.Tasks.Wander();
                    Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // Same fight as the previous case, only with a 6-second delay before it
                    // starts.
                    GameFiber.Sleep(6000);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                    Person_03.Tasks.FightAgainst(Person_01);
                    return;
                }
                // Reached only when num is 7, and plays the same 45-second ambush as case 1.
                Person_01.RelationshipGroup = "Hostiles";
                Person_02.RelationshipGroup = "Hostiles";
                Person_03.RelationshipGroup = "Hostiles";
                Person_01.Tasks.Wander();
                Person_02.Tasks.Wander();
                Person_03.Tasks.Wander();
                GameFiber.Sleep(45000);
                Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                Person_03.Tasks.FightAgainst(Game.LocalPlayer.Character);
                Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
            });
        }
    }
}

using System;
using System.Drawing;
using Rage;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using SelraNo.Callouts;

namespace SelraNo.Callouts
{
    /// <summary>
    /// VeryLow probability makes this callout come up rarely next to others.
    /// </summary>
    [CalloutInfo("StreetFight", CalloutProbability.VeryLow)]
    public class StreetFight : Callout
    {

        /// <summary>
        /// One shared Random serves all the static pickers. Seeding a new one on each call could
        /// repeat values when calls come in quick succession.
        /// </summary>
        private static Random _random = new Random();
        private EStreetFightState state;
        private Ped Person_01;
        private Ped Person_02;
        private Ped Person_03;
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private Blip SearchArea;
        private GameFiber ScenarioFiber;

        public static string GetUsableVehicle()
        {
            string[] vehicleArray = {
            "glendale",
            "sadler",
            "adder",
            "baller",
            "bison",
            "buffalo",
            "bus",
            "elegy2",
            "flatbed",
            "granger",
            "rancherxl",
            "regina",
            "taco",
            "mule3",
            "windsor",
            "feltzer3",
            "trash",
            "tourbus",
            "sentinel",
            "sabregt",
            "pony",
            "mule",
            "landstalker",
            "journey",
            };
            // Next's upper bound is exclusive, so any index is valid and entries can be added or
            // removed without other changes.
            int randomIndex = _random.Next(0, vehicleArray.Length);
            string randomString = vehicleArray[randomIndex];
            return randomString;
        }

        public static string GetRandomMeleeWeapon()
        {
            string[] MeleeWeaponArray = {
                "weapon_dagger",
                "weapon_bat",
                "weapon_bottle",
                "weapon_crowbar",
                "weapon_hammer",
                "weapon_knife",
                "weapon_machete",
                "weapon_switchblade",
                "weapon_nightstick",
                "weapon_stungun",};
            int randomIndex = _random.Next(0, MeleeWeaponArray.Length);
            string randomString = MeleeWeaponArray[randomIndex];
            return randomString;
        }

        public static string GetRandomWeapon()
        {
            string[] WeaponArray = {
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
                "weapon_mg",
            };
            int randomIndex = _random.Next(0, WeaponArray.Length);
            string randomString = WeaponArray[randomIndex];
            return randomString;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Around(250, 900) picks a point 250 to 900 units from the player, then it is snapped
            // to the nearest street.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(250, 900)); // Get remote spawn position
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f); // We are showing the callout area to the player
            // Callouts closer than 150 units are rejected, so the player always has a drive to the
            // scene.
            AddMinimumDistanceCheck(150f, SpawnPoint); // We are adding a minimum distance check
            CalloutMessage = "Street Fight"; // This is the message that is displayed 
            CalloutPosition = SpawnPoint; // We are setting the position of the callout display
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT CRIME_ASSAULT_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint); // Plays the dispatch audio for the location
            return base.OnBeforeCalloutDisplayed(); //We callout as per normal         
        }

        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Street Fight~w~", "Reports of active street fight, respond code 3.");//Notifies the player with a message of assault in the area.


            Person_01 = new Ped(SpawnPoint); // Spawn the ped
            Person_01.IsPersistent = true; // Keep the ped from despawning
            Person_01.BlockPermanentEvents = true; // Make sure that the ped doesnt do anything unless you tell it to explicitly
     
            // The second ped stands 3 units from the first, with a heading of 20 degrees.
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(3f, 0, 0)), 20f); // Spawns ped offset from the first suspect.
            Person_02.IsPersistent = true; // Keep the ped from despawning
            Person_02.BlockPermanentEvents = true; //Blocks general behaviour

            // Each offset is taken from the previous ped, so the third ends up about 6 units
            // across and 2 forward from the first.
            Person_03 = new Ped(Person_02.GetOffsetPosition(new Vector3(3f, 2f, 0)), 20f); // Spawns ped offset from the second suspect.
            Person_03.IsPersistent = true; // Keep the ped from despawning
            Person_03.BlockPermanentEvents = true; //Blocks general behaviour

            // Returning false refuses acceptance if any ped failed to spawn, so the rest of the
            // callout can assume all three exist.
            if (!Person_01.Exists()) { return false; }
            if (!Person_02.Exists()) { return false; }
            if (!Person_03.Exists()) { return false; }

            state = EStreetFightState.EnRoute; // We are setting the state to enroute as soon as the ped is valid

            // The blip is centred 50 units off the first ped, so the search area covers the scene
            // without pointing straight at the suspect.
            SearchArea = new Blip(Person_01.GetOffsetPosition(new Vector3 (50, 0, 0)), 20f); // We create the search area
            SearchArea.Alpha = 0.5f; // We chose the alpha (transparency)
            // The area is drawn large on purpose, so the player has to search for the peds.
            SearchArea.Scale = 300f; // We chose the scale
            SearchArea.Color = Color.Yellow; // We chose the color
            SearchArea.EnableRoute(Color.Yellow); // Create the RouteBlip
            
            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process(); // We follow the original process

            //Trigger callout when close to assailant.
            if (state == EStreetFightState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 150f)
            {
                // The state moves off EnRoute before the scenario starts, so the fiber is started
                // only once even though Process runs every tick.
                state = EStreetFightState.OnScene;
                StartStreetFightTask_01();
            }

            // The callout ends on its own once a pursuit started in the Fleeing state is no longer
            // running.
            if (state == EStreetFightState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            if (Game.IsKeyDown(Settings.EndCall)) //Ends the callout with the configured key
            {
                End();
            }
        }

        public override void End()
        {
            // The base End runs first so LSPDFR marks the callout finished before the peds are
            // released.
            base.End();//We follow the method because we need to
            if (ScenarioFiber != null && ScenarioFiber.IsAlive) { ScenarioFiber.Abort(); }

            // Each handle is checked before use, because peds may already be gone, killed or
            // cleaned up.
            if (Person_01.Exists()) { Person_01.Dismiss(); }
            if (Person_02.Exists()) { Person_02.Dismiss(); }
            if (Person_03.Exists()) { Person_03.Dismiss(); }
            if (SearchArea.Exists()) { SearchArea.Delete(); }
            Game.DisplayHelp("Callout ended.");
        }

        public void StartStreetFightTask_01() //Runs a random scenario for the suspects.
        {
            // The scenario runs on its own fiber, so the Sleep calls below wait without stalling
            // Process, which keeps checking the end key and the pursuit.
            ScenarioFiber = GameFiber.StartNew(delegate //Creates new ped actions.
            {
                Game.DisplayHelp("Search for the suspects.");
                Random rando = new Random();
                // Next's upper bound is exclusive, so selection is 1 to 14. Cases 1 to 6 each come
                // up 1 time in 14, and 7 to 14 all fall to the unarmed brawl, so the brawl happens
                // 8 times in 14 (about 57%). Adding a scenario means taking a value from that
                // range.
                int selection = rando.Next(1, 15);
                if (selection == 1) // 1 all peds wander, then arm themselves and attack the player.
                {
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";
                    Person_03.RelationshipGroup = "Hostiles";
                    Person_01.Tasks.Wander();
                    Person_02.Tasks.Wander();
                    Person_03.Tasks.Wander();
                    // The peds wander for 45 seconds before they turn on the officer, giving the
                    // player time to find them first.
                    GameFiber.Sleep(45000);
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);           
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true); 
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_03.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    // Hostiles hate both the COP and PLAYER groups, so other officers on scene are
                    // attacked as well as the player.
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }

                else if (selection == 2) //2 ped 2 is dead, ped 1 pulls a melee weapon and fights ped 3, who flees.
                {
                    // Setting health to 0 kills the ped outright, leaving a body at the scene.
                    Person_02.Health = 0;
                    Person_01.Tasks.Wander();
                    Person_03.Tasks.Wander();
                    GameFiber.Sleep(12000);
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    // A short pause after arming lets the weapon be seen drawn before the attack
                    // starts.
                    GameFiber.Sleep(4000);
                    Person_01.Tasks.FightAgainst(Person_03);
                    Person_03.Tasks.ReactAndFlee(Person_01);
                }

                else if (selection == 3) //3 ped 1 is wandering, 2 and 3 are dead, 1 has weapon after time and flees from 3
                {
                    Person_01.Tasks.Wander();
                    Person_02.Health = 0;
                    Person_03.Health = 0;
                    GameFiber.Sleep(12000);
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.ReactAndFlee(Person_03);
                }

                else if (selection == 4) // 4 ped 1 is armed and aims at ped 2, peds 2 and 3 put their hands up.
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // A duration of -1 holds the aim, and the hands-up pose below, until another
                    // task replaces it.
                    Person_01.Tasks.AimWeaponAt(Person_02, -1);
                    Person_02.Tasks.PutHandsUp(-1, Person_01);
                    Person_03.Tasks.PutHandsUp(-1, Person_01);
                }

                else if (selection == 5)//5 All peds are armed with weapons and fight. Chaotic
                {
                    Person_01.Tasks.Wander();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.Wander();
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_03.Tasks.Wander();
                    Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // A 3 second wander lets the peds spread apart before they start fighting.
                    GameFiber.Sleep(3000);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                    // The third ped joins the attack on the first, so it is two against one
                    // instead of three separate duels.
                    Person_03.Tasks.FightAgainst(Person_01);
                }

                else if (selection == 6)// 6 as above but with melee weapons.
                {
                    Person_01.Tasks.Wander();
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.Wander();
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_03.Tasks.Wander();
                    Person_03.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    GameFiber.Sleep(3000);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                    Person_03.Tasks.FightAgainst(Person_01);
                }
                else //otherwise all the peds fight each other unarmed.
                {
                    Person_01.Tasks.Wander();
                    Person_02.Tasks.Wander();
                    Person_03.Tasks.Wander();
                    GameFiber.Sleep(3000);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                    Person_03.Tasks.FightAgainst(Person_01);
                }
            });
        }
    }
}

/*
 * Runs a road-rage callout for LSPDFR, where one randomly chosen car cruises while a second driver
 * chases it and the player must find and stop the first driver. OnBeforeCalloutDisplayed picks a
 * street point near the player, and OnCalloutAccepted spawns both drivers there and draws a yellow
 * search circle. Process then moves through the states in order: EnRoute, OnScene and
 * Investigating, and Fleeing when a pursuit starts. While the player is at least 50 units away, a
 * background fiber moves the search circle after a delay. End releases every spawned entity and
 * blip that still exists.
 */
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using System;
using System.Drawing;
namespace SelraNo.Callouts
{
    [CalloutInfo("RoadRage2", CalloutProbability.Low)]
    public class RoadRage2 : Callout
    {
        /// <summary>
        /// Current stage of the call. Process reads it each tick to decide which check applies, so
        /// the stages only move forward.
        /// </summary>
        private ERoadRage2State state;
        private Ped Person_01;
        private Vehicle Vehicle_01;
        private Ped Person_02;
        private Vehicle Vehicle_02;
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private Blip SuspectBlip1;
        private Blip SuspectBlip2;
        private Blip SearchArea;
        private LSPD_First_Response.Engine.Scripting.Entities.Persona Person_01_Persona;
        private string Vehicle_01_Name;
        private LSPD_First_Response.Engine.Scripting.Entities.Persona Person_02_Persona;
        private string Vehicle_02_Name;
        /// <summary>
        /// Returns one model name at random from the list below, using the shared static generator.
        /// Names listed twice, such as sentinel and elegy2, are twice as likely to be picked.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] text = new string[]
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
            int num = RoadRage2._random.Next(0, text.Length);
            string text2 = text[num];
            return text2;
        }
        /// <summary>
        /// Returns a random melee weapon name in the same way as GetUsableVehicle, using the shared
        /// static generator.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] text = new string[]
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
            int num = RoadRage2._random.Next(0, text.Length);
            string text2 = text[num];
            return text2;
        }
        /// <summary>
        /// Returns a random firearm or stun gun name. The result is handed straight to
        /// GiveNewWeapon when the suspect chooses to fight.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] text = new string[]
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
            int num = RoadRage2._random.Next(0, text.Length);
            string text2 = text[num];
            return text2;
        }
        public override bool OnBeforeCalloutDisplayed()
        {
            // Takes a random point up to 700 units around the player and snaps it to the nearest
            // street, so both cars spawn on a road.
            this.SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(700f));
            base.ShowCalloutAreaBlipBeforeAccepting(this.SpawnPoint, 30f);
            // The callout is not offered if the player is already within 100 units of the spawn
            // point.
            base.AddMinimumDistanceCheck(100f, this.SpawnPoint);
            base.CalloutMessage = "Road Rage";
            base.CalloutPosition = this.SpawnPoint;
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_ATTACK_ON_VEHICLE IN_OR_ON_POSITION OUTRO_03", this.SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }
        public override bool OnCalloutAccepted()
        {
            // Both drivers and both vehicles are created at the same SpawnPoint. The -1 seat index
            // puts each ped in the driver's seat.
            this.Person_01 = new Ped(this.SpawnPoint);
            this.Person_01.IsPersistent = true;
            this.Person_01.BlockPermanentEvents = true;
            this.Vehicle_01_Name = RoadRage2.GetUsableVehicle();
            this.Vehicle_01 = new Vehicle(this.Vehicle_01_Name, this.SpawnPoint);
            this.Vehicle_01.IsPersistent = true;
            this.Person_01.WarpIntoVehicle(this.Vehicle_01, -1);
            this.Person_02 = new Ped(this.SpawnPoint);
            this.Person_02.IsPersistent = true;
            this.Person_02.BlockPermanentEvents = true;
            this.Vehicle_02_Name = RoadRage2.GetUsableVehicle();
            this.Vehicle_02 = new Vehicle(this.Vehicle_02_Name, this.SpawnPoint);
            this.Vehicle_02.IsPersistent = true;
            this.Person_02.WarpIntoVehicle(this.Vehicle_02, -1);
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Road Rage~w~", "Reports of road rage, respond ~r~code 3~w~.");
            bool result;
            // If any of the four entities failed to spawn, the method returns false without
            // calling the base, so the callout is not set up.
            if( !this.Person_01.Exists() )
            {
                result = false;
            }
            else if( !this.Person_02.Exists() )
            {
                result = false;
            }
            else if( !this.Vehicle_01.Exists() )
            {
                result = false;
            }
            else if( !this.Vehicle_02.Exists() )
            {
                result = false;
            }
            else
            {
                // The registered owner of each vehicle is set to its driver's persona name, so a
                // plate check matches the person behind the wheel.
                this.Person_01_Persona = Functions.GetPersonaForPed(this.Person_01);
                Functions.SetVehicleOwnerName(this.Vehicle_01, this.Person_01_Persona.FullName);
                this.Person_02_Persona = Functions.GetPersonaForPed(this.Person_02);
                Functions.SetVehicleOwnerName(this.Vehicle_02, this.Person_02_Persona.FullName);
                this.state = ERoadRage2State.EnRoute;
                // The circle is centred 50 units to the right of and 25 units ahead of suspect
                // one, not on the suspect, so the player gets an area to search rather than an
                // exact position.
                this.SearchArea = new Blip(this.Person_01.GetOffsetPosition(new Vector3(50f, 25f, 0f)), 20f)
                {
                    Alpha = 0.5f,
                    Scale = 80f,
                    Color = Color.Yellow
                };
                this.SearchArea.EnableRoute(Color.Yellow);
                // Marks the search-area refresh as ready to be scheduled. Process checks this flag
                // before it starts the timer fiber.
                this.updating = 1;
                Game.DisplayHelp("Locate the suspect and preform a traffic stop on the reported vehicle and aprehend them.");
                Random random = new Random();
                // Next(1, 3) returns 1 or 2, which picks one of the cruise settings below.
                int num = random.Next(1, 3);
                if( num == 1 )
                {
                    this.Person_01.Tasks.CruiseWithVehicle(this.Vehicle_01, 60f, (VehicleDrivingFlags)262710);
                }
                else if( num == 2 )
                {
                    this.Person_01.Tasks.CruiseWithVehicle(this.Vehicle_01, 60f, (VehicleDrivingFlags)1);
                }
                else
                {
                    this.Person_01.Tasks.CruiseWithVehicle(this.Vehicle_01, 30f, (VehicleDrivingFlags)1);
                }
                // The second driver is told to chase the first, which acts out the road rage that
                // the player sees on arrival.
                this.Person_02.Tasks.ChaseWithGroundVehicle(this.Person_01);
                result = base.OnCalloutAccepted();
            }
            return result;
        }
        public override void Process()
        {
            base.Process();
            // Starts the refresh only once at a time. The flag is cleared before the fiber starts,
            // so later ticks do not start more fibers while one is sleeping.
            if( this.state == ERoadRage2State.EnRoute && Game.LocalPlayer.Character.DistanceTo(this.Person_01) >= 50f && this.updating != 0 )
            {
                this.updating = 0;
                GameFiber.StartNew(delegate
                {
                    // Waits 40 seconds inside the fiber, so Process keeps running during the wait.
                    // After the wait the circle is moved to the suspect's new offset and the route
                    // is redrawn.
                    GameFiber.Sleep(40000);
                    if( this.SearchArea.Exists() )
                    {
                        this.SearchArea.DisableRoute();
                        this.SearchArea.Position = this.Person_01.GetOffsetPosition(new Vector3(50f, 25f, 0f));
                        this.SearchArea.EnableRoute(Color.Yellow);
                    }
                    Game.DisplayHelp("Search area has been updated.");
                    // Allows Process to schedule another refresh. The next one only starts if the
                    // state is still EnRoute.
                    this.updating = 1;
                });
            }
            // Once the player is within 50 units of suspect one, the call leaves EnRoute. Clearing
            // the flag stops new refreshes from being scheduled.
            if( this.state == ERoadRage2State.EnRoute && Game.LocalPlayer.Character.DistanceTo(this.Person_01) < 50f )
            {
                this.state = ERoadRage2State.OnScene;
                this.updating = 0;
                this.StartSuspiciousPersonTask_01();
            }
            // Only the flee branch sets Fleeing, so the call closes by itself only after a pursuit
            // that LSPDFR reports as finished.
            if( this.state == ERoadRage2State.Fleeing && !Functions.IsPursuitStillRunning(this.Pursuit) )
            {
                this.End();
            }
            // The key set in Settings.EndCall ends the call by hand at any stage.
            if( Game.IsKeyDown(Settings.EndCall) )
            {
                this.End();
            }
        }
        public override void End()
        {
            // The base End runs first. Each entity and blip is then checked with Exists before it
            // is released or deleted, because some of them are never created on some paths. For
            // example, SuspectBlip2 is never assigned here.
            base.End();
            if( this.Person_01.Exists() )
            {
                // Dismiss hands a ped or vehicle back to the game and ends the persistence set at
                // spawn.
                this.Person_01.Dismiss();
            }
            if( this.Vehicle_01.Exists() )
            {
                this.Vehicle_01.Dismiss();
            }
            if( this.SuspectBlip1.Exists() )
            {
                this.SuspectBlip1.Delete();
            }
            if( this.SuspectBlip2.Exists() )
            {
                this.SuspectBlip2.Delete();
            }
            if( this.Person_02.Exists() )
            {
                this.Person_02.Dismiss();
            }
            if( this.Vehicle_02.Exists() )
            {
                this.Vehicle_02.Dismiss();
            }
            if( this.SearchArea.Exists() )
            {
                this.SearchArea.Delete();
            }
            Game.DisplayHelp("Callout ended.");
        }
        /// <summary>
        /// Reveals suspect one with a red blip, removes the search circle and then picks a reaction
        /// at random. Next(1, 3) gives 1 or 2.
        /// </summary>
        public void StartSuspiciousPersonTask_01()
        {
            this.state = ERoadRage2State.Investigating;
            // The blip is attached to the ped, so it follows the suspect while they move.
            this.SuspectBlip1 = this.Person_01.AttachBlip();
            this.SuspectBlip1.Color = Color.Red;
            this.SuspectBlip1.IsRouteEnabled = false;
            Game.DisplayHelp("Suspect located, preform a traffic stop on the reported vehicle and aprehend them.");
            NativeFunction.Natives.SET_GAMEPLAY_COORD_HINT(this.Vehicle_01, 4000, 1500, 1500, 1);
            this.SearchArea.IsRouteEnabled = false;
            if( this.SearchArea.Exists() )
            {
                this.SearchArea.Delete();
            }
            Random random = new Random();
            int num = random.Next(1, 3);
            if( num == 1 )
            {
                // WaitForCompletion holds the calling fiber, here the one running Process, until
                // the ped has left the car, so the weapon and fight order are given on foot.
                this.Person_01.Tasks.LeaveVehicle(this.Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                // Gives a random weapon with 500 rounds. The last argument equips it at once.
                this.Person_01.Inventory.GiveNewWeapon(RoadRage2.GetRandomWeapon(), 500, true);
                this.Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
            }
            else if( num == 2 )
            {
                // The blips are removed before the pursuit starts.
                if( this.SuspectBlip1.Exists() )
                {
                    this.SuspectBlip1.Delete();
                }
                if( this.SuspectBlip2.Exists() )
                {
                    this.SuspectBlip2.Delete();
                }
                this.state = ERoadRage2State.Fleeing;
                // Creates a pursuit, makes the player part of it and adds suspect one. Process
                // later polls this handle to end the call.
                this.Pursuit = Functions.CreatePursuit();
                Functions.SetPursuitIsActiveForPlayer(this.Pursuit, true);
                Functions.AddPedToPursuit(this.Pursuit, this.Person_01);
            }
        }
        /// <summary>
        /// Gate for the search-area refresh. 1 means a refresh may be scheduled, and 0 means one is
        /// pending or the call has left EnRoute.
        /// </summary>
        private int updating = 0;
        /// <summary>
        /// Shared generator used by the static pickers, so repeated calls draw from one sequence.
        /// </summary>
        private static Random _random = new Random();
        private static Random __random = new Random();
    }
}

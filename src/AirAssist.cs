/*
 * Runs an LSPDFR callout in which a police helicopter tails a random civilian car and the player
 * must stop its driver. Before the offer, a street point near the player is picked and announced.
 * On acceptance the suspect, car, pilot and helicopter are spawned, search items and a crime type
 * (homicide, assault or road rage) are rolled, and the suspect starts cruising. Process runs each
 * tick and calls StartSuspiciousPersonTask_01 once the player is within 50 units; that method
 * rolls the suspect's reaction from the crime type and may start a pursuit. The callout ends when
 * that pursuit stops or the end key is pressed, and End releases every spawned entity and blip.
 */
using System;
using System.Drawing;
using Rage;
using Rage.Native;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using LSPD_First_Response.Engine.Scripting.Entities;
using System.Collections.Generic;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registered with LSPDFR as AirAssist. Its state lives in instance fields that
    /// OnCalloutAccepted sets and that Process, StartSuspiciousPersonTask_01 and End read.
    /// </summary>
    [CalloutInfo("AirAssist", CalloutProbability.High)]
    public class AirAssist : Callout
    {
        /// <summary>
        /// Moves from EnRoute to OnScene to Investigating, and to Fleeing only when a pursuit is
        /// started. Process reads it to run the arrival step once and to watch the pursuit.
        /// </summary>
        private EAirAssistState state;

        private Ped Person_01;
        private Vehicle Vehicle_01;

        private Ped Cop_01;
        private Vehicle Heli_01;

        /// <summary>
        /// Set only in the flee branches of StartSuspiciousPersonTask_01. Process queries it only
        /// while state is Fleeing, so it is created before it is read.
        /// </summary>
        private LHandle Pursuit;

        /// <summary>
        /// Picked in OnBeforeCalloutDisplayed and reused as the spawn spot for the suspect and car
        /// once the callout is accepted.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// Yellow, routed blip on the suspect's car, deleted when the player arrives.
        /// </summary>
        private Blip tempBlip_01;
        /// <summary>
        /// Light blue blip on the helicopter with no route, deleted when a pursuit starts or at
        /// End.
        /// </summary>
        private Blip tempBlip_02;

        private Persona Person_01_Persona;
        /// <summary>
        /// Kept so the dispatch notices can quote the model name as the vehicle description.
        /// </summary>
        private string Vehicle_01_Name;

        /// <summary>
        /// 1 means homicide, 2 assault and 3 road rage, set by the crime roll.
        /// StartSuspiciousPersonTask_01 treats any value other than 1 or 2 as road rage.
        /// </summary>
        private int calloutType;
        /// <summary>
        /// This is shared by the static pickers and the follow-up outcome rolls. The callout code
        /// draws its other rolls from fresh Random instances.
        /// </summary>
        private static Random _random = new Random();

        /// <summary>
        /// Returns a model name drawn uniformly from the array. Because sentinel and elegy2 are
        /// each listed twice, each is twice as likely as any other name.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] laptop = { "prairie", "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble", "elegy2",
                                "double", "faggio", "bati2", "bagger", "sanchez", "blade", "chino", "dominator",
                                "dominator3", "faction", "sentinel", "sabregt", "stalion", "rancherxl", "baller2",
                                "granger", "gresley", "mesa", "seminole2", "seminole", "emperor2", "primo", "stanier",
                                "rentalbus", "tourbus", "trash", "banshee", "alpha", "blista2",
                                "blista3", "buffalo3", "comet5", "elegy2", "elegy", "flashgt", "gb200", "kuruma",
                                "schlagen", "sugoi", "futo2", "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder",
                                "banshee2", "sultanrs", "xa21", "tractor2", "sadler", "glendale", "bison3", "camper", "journey", 
                                "minivan", "speedo2"};
            // Next's upper bound is exclusive, so index runs from 0 to Length - 1 and never
            // overruns the array.
            int index = _random.Next(0, laptop.Length);
            string selectedVehicle = laptop[index];

            return selectedVehicle;
        }
        /// <summary>
        /// Uniform pick over melee weapon names, which include the stun gun.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] laptop = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer",
                                "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun"};
            int index = _random.Next(0, laptop.Length);
            string selectedVehicle = laptop[index];

            return selectedVehicle;
        }

        /// <summary>
        /// Uniform pick among 13 weapon names, so each has a 1 in 13 chance.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] laptop = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50",
                                "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun",
                                "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", 
                                "weapon_tacticalrifle", "weapon_mg"};
            int index = _random.Next(0, laptop.Length);
            string selectedWeapon = laptop[index];

            return selectedWeapon;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Around(700f) moves away from the player's position, and GetNextPositionOnStreet
            // snaps that point onto a road so the car can spawn and drive there.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(700f));

            // The 30-unit area blip previews the location. The distance check keeps the callout
            // from being offered while the player is within 100 units of it.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            AddMinimumDistanceCheck(100f, SpawnPoint);

            CalloutMessage = "Air Assist Request";
            CalloutPosition = SpawnPoint;

            // Each phrase carries a trailing space, so the concatenation forms one space-separated
            // scanner sequence played for the area of SpawnPoint.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 " + "ATTENTION_ALL_UNITS " + "WE_HAVE_GOT " + "CRIME_TRAFFIC_ALERT " + 
                                                    "IN_OR_ON_POSITION " + "OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            // Person - 1
            Person_01 = new Ped(SpawnPoint);
            // Persistence stops the game from cleaning the ped up. BlockPermanentEvents keeps it
            // on its scripted tasks instead of reacting to world events.
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            // Vehicle - 1
            Vehicle_01_Name = GetUsableVehicle();
            Vehicle_01 = new Vehicle(Vehicle_01_Name, SpawnPoint);
            Vehicle_01.IsPersistent = true;

            // Seat -1 is the driver seat, which the cruise and chase tasks below rely on.
            Person_01.WarpIntoVehicle(Vehicle_01, -1);

            // Police - 1
            Cop_01 = new Ped("s_m_y_pilot_01", Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 30f);
            // The pilot spawns offset to the side of and behind the suspect. The helicopter spawns
            // at a further offset from the pilot, 200 units up, so it starts airborne.
            Cop_01.IsPersistent = true;
            Cop_01.BlockPermanentEvents = true;

            Heli_01 = new Vehicle("polmav", Cop_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 200f)), 30f);
            Heli_01.IsPersistent = true;
            // Sets livery index 0 on the helicopter through a game native.
            NativeFunction.Natives.SET_VEHICLE_LIVERY(Heli_01, 0);

            Cop_01.WarpIntoVehicle(Heli_01, -1);
            // Keeps the helicopter tracking the suspect at offset (20, 0, 80) while the suspect
            // drives.
            Cop_01.Tasks.ChaseWithHelicopter(Person_01, new Vector3(20f, 0f, 80f));
            NativeFunction.Natives.SET_PED_AS_COP(Cop_01, true);

            Rage.Game.DisplayNotification(
                        "WEB_LOSSANTOSPOLICEDEPT",
                        "WEB_LOSSANTOSPOLICEDEPT",
                        "Dispatch",
                        "~y~Air Assist Request~w~",
                        "Air unit has highlighted a vehicle that needs to be stopped. Head to the location and conduct a traffic stop on the vehicle."
                    );

            // Random criminal activtiy for the player to find
            if (Person_01.Exists() == false)
            { 
                // These checks run after the dispatch notice has been shown. Returning false here
                // leaves state, blips and tasks unset and reports the acceptance as failed to
                // LSPDFR.
                return false; 
            }
            if (Vehicle_01.Exists() == false)
            {
                return false;
            }

            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            // Records the ped's generated name as the car's owner, so the owner of the car matches
            // the driver.
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);

            // Next(1, 5) yields 1 to 4, so each of the four item sets is equally likely. The
            // strings are appended to the searchPed and searchVehicle metadata, and ~r~ and ~w~
            // colour the items red or white.
            var randomStatus_01 = new Random().Next(1, 5);
            if(randomStatus_01 == 1)
            {
                // Person Searched
                Person_01.Metadata.searchPed += "~r~Illegal Firearm";
            }
            else if(randomStatus_01 == 2)
            {
                // Vehicle Searched - Person Searched
                Vehicle_01.Metadata.searchVehicle += "~w~Mask";
                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                Vehicle_01.Metadata.searchVehicle += "~w~Ductape";
                Person_01.Metadata.searchPed += "~w~Condoms";
            }
            else if (randomStatus_01 == 3)
            {
                // Vehicle Searched - Person Searched
                Vehicle_01.Metadata.searchVehicle += "~w~Mask";
                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                Vehicle_01.Metadata.searchVehicle += "~r~List of police officers names";
                Person_01.Metadata.searchPed += "~r~Images of dead corpse";
            }
            else if (randomStatus_01 == 4)
            {
                // Vehicle Searched - Person Searched
                Vehicle_01.Metadata.searchVehicle += "~w~Crowbar";
                Vehicle_01.Metadata.searchVehicle += "~w~Fire starter";
                Vehicle_01.Metadata.searchVehicle += "~r~How to do Arson For Dummies";
                Person_01.Metadata.searchPed += "~r~Images of burned bodies";
            }
            else
            {
                // do nothing
            }

            // States
            state = EAirAssistState.EnRoute;

            // The route is enabled so the GPS leads the player to the car.
            // StartSuspiciousPersonTask_01 turns it off on arrival.
            tempBlip_01 = Vehicle_01.AttachBlip();
            tempBlip_01.Color = Color.Yellow;
            tempBlip_01.IsRouteEnabled = true;

            tempBlip_02 = Heli_01.AttachBlip();
            tempBlip_02.Color = Color.LightBlue;
            tempBlip_02.IsRouteEnabled = false;

            Game.DisplayHelp(
                    "Locate the suspect and preform a traffic stop on the reported vehicle and aprehend them."
                        );

            // Next(1, 12) yields 1 to 11. Values 1 and 2 each pick a speed-60 cruise with
            // different flag values, and 3 through 11 (9 chances in 11) pick a speed-30 cruise.
            var randomVehicleDriving = new Random().Next(1, 12);
            if (randomVehicleDriving == 1)
            { 
                Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 60, (VehicleDrivingFlags)262710);
            }
            else if (randomVehicleDriving == 2)
            {
                Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 60, (VehicleDrivingFlags)1);
            }
            else
            { 
                Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30, (VehicleDrivingFlags)1);
            }

            // Next(1, 4) yields 1 to 3, so each crime is equally likely. The number stored in
            // calloutType decides which outcome table StartSuspiciousPersonTask_01 uses.
            var crime = new Random().Next(1, 4);
            if (crime == 1)
            {
                Rage.Game.DisplayNotification(
                        "WEB_LOSSANTOSPOLICEDEPT",
                        "WEB_LOSSANTOSPOLICEDEPT",
                        "Dispatch",
                        "~y~Air Assist Request~w~",
                        "Air unit reports to have witnessed the vehicle being involved in a ~r~homicide~w~. Vehicle description: ~y~" +
                        Vehicle_01_Name + "."
                    );

                calloutType = 1;
            }
            else if (crime == 2)
            {
                Rage.Game.DisplayNotification(
                            "WEB_LOSSANTOSPOLICEDEPT",
                            "WEB_LOSSANTOSPOLICEDEPT",
                            "Dispatch",
                            "~y~Air Assist Request~w~",
                            "Air unit reports to have witnessed the vehicle being involved in an ~o~assault~w~. Vehicle " + 
                            "description: ~y~" + Vehicle_01_Name + "."
                        );

                calloutType = 2;
            }
            else
            {
                Rage.Game.DisplayNotification(
                            "WEB_LOSSANTOSPOLICEDEPT",
                            "WEB_LOSSANTOSPOLICEDEPT",
                            "Dispatch",
                            "~y~Air Assist Request~w~",
                            "Air unit reports to have witnessed the vehicle being involved in ~y~road rage~w~. Vehicle " +
                            "description: ~y~" + Vehicle_01_Name + "."
                        );

                calloutType = 3;
            }

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// LSPDFR calls this on every tick while the callout runs, so every check below is repeated
        /// each frame.
        /// </summary>
        public override void Process()
        {
            base.Process();

            // Ped is near the suspect
            if (state == EAirAssistState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) < 50f)
            {
                // OnScene is set first, but StartSuspiciousPersonTask_01 switches straight to
                // Investigating, so this branch runs only once.
                state = EAirAssistState.OnScene;
                StartSuspiciousPersonTask_01();
            }

            // Because of short-circuit evaluation, Pursuit is queried only after a flee branch has
            // created it.
            if (state == EAirAssistState.Fleeing && Functions.IsPursuitStillRunning(Pursuit) == false)
            {
                End();
            }

            // The Settings.EndCall key is checked in every state, so the player can end the
            // callout at any point.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            // base.End() runs first. Each entity is then dismissed rather than deleted, which
            // drops its persistence so the game can clean it up.
            base.End();
            if (Person_01.Exists() == true)
            {
                Person_01.Dismiss();
            }
            if (Vehicle_01.Exists() == true)
            {
                Vehicle_01.Dismiss();
            }
            // The Exists check covers a pilot who was already dismissed in a flee branch. The blip
            // checks below likewise cover blips that were already deleted.
            if (Cop_01.Exists() == true)
            {
                Cop_01.Dismiss();
            }
            if (Heli_01.Exists() == true)
            {
                Heli_01.Dismiss();
            }
            if (tempBlip_01.Exists() == true)
            {
                tempBlip_01.Delete();
            }
            if (tempBlip_02.Exists() == true)
            {
                tempBlip_02.Delete();
            }

            Game.DisplayHelp("Callout ended.");
        }

        public void StartSuspiciousPersonTask_01()
        {
            // Set at once, so Process stops matching EnRoute on later ticks.
            state = EAirAssistState.Investigating;

            Game.DisplayHelp("Suspect located, preform a traffic stop on the reported vehicle and aprehend them.");

            // The suspect blip and its route are removed because the player is now within 50 units
            // of the suspect.
            tempBlip_01.IsRouteEnabled = false;
            if (tempBlip_01.Exists() == true)
            {
                tempBlip_01.Delete();
            }

            if (calloutType == 1)
            {
                // Next(1, 7) yields 1 to 6, one outcome each. Outcome 6 then splits evenly between
                // doing nothing and a pursuit, so a pursuit follows a homicide 1/6 + 1/12 = 1/4 of
                // the time.
                var crime_homicide_outcome = new Random().Next(1, 7);
                // Kill officer
                if(crime_homicide_outcome == 1)
                {
                    // WaitForCompletion holds this call, and so the current Process tick, until
                    // the suspect is out of the car. The weapon and fight task are therefore
                    // applied on foot.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // Gives 500 rounds, and true equips the weapon immediately.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                // Evade
                else if(crime_homicide_outcome == 2)
                {
                    // Speeds up to 80 with the same flag value as the fast cruise set on
                    // acceptance. No pursuit is created, so the callout stays in Investigating.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80, (VehicleDrivingFlags)262710);
                }
                // Flee
                else if (crime_homicide_outcome == 3)
                {
                    // Dismissing the pilot and deleting its blip leaves the chase to LSPDFR's
                    // pursuit. The helicopter itself stays until End.
                    Cop_01.Dismiss();
                    if (tempBlip_02.Exists() == true)
                    {
                        tempBlip_02.Delete();
                    }

                    // Fleeing must be set here so that Process ends the callout once this pursuit
                    // finishes.
                    state = EAirAssistState.Fleeing;

                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                // Kill with non-gun
                else if(crime_homicide_outcome == 4)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                // Shoot and chase
                else if (crime_homicide_outcome == 5)
                {
                    Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    // The suspect stays in the car and chases the player, armed with a combat
                    // pistol.
                    Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);
                }
                // Do nothing or flee
                else
                {
                    // _random.Next(1, 3) yields 1 or 2, so half the time nothing changes and the
                    // suspect keeps the cruise task set on acceptance.
                    var success = _random.Next(1, 3);
                    if(success == 1)
                    {
                        // Do nothing
                    }
                    else
                    {
                        Cop_01.Dismiss();
                        if (tempBlip_02.Exists() == true)
                        {
                            tempBlip_02.Delete();
                        }

                        state = EAirAssistState.Fleeing;

                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                }
            }
            else if(calloutType == 2)
            {
                // Next(1, 20) yields 1 to 19. Outcomes 1 to 5 each have a 1 in 19 chance, and 6 to
                // 19 (14 chances in 19) fall to the final branch.
                var crime_assault_outcome = new Random().Next(1, 20);
                // Escalate - Weapon assault
                if (crime_assault_outcome == 1)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                // Evade - Fast Speed
                else if (crime_assault_outcome == 2)
                {
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80, (VehicleDrivingFlags)262710);
                }
                // Evade - Normal Speed
                else if (crime_assault_outcome == 3)
                {
                    // Uses the same flag value as the fast evasion, but at speed 40.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 40, (VehicleDrivingFlags)262710);
                }
                // Escalate - Melee assault
                else if (crime_assault_outcome == 4)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                // Escalate - Weapon assault
                else if (crime_assault_outcome == 5)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon("weapon_switchblade", 500, true);
                    // Attacks the closest hated target within 200 units instead of targeting the
                    // player directly.
                    Person_01.Tasks.FightAgainstClosestHatedTarget(200f);
                }
                // flee or no harm done - No Harm Done - Driver Assault
                else
                {
                    // Next(1, 4) yields 1 to 3, so a pursuit starts 1 time in 3 here, or 14/19 ×
                    // 1/3 = 14/57 of all assault callouts.
                    var success = _random.Next(1, 4);
                    if (success == 1)
                    {
                        Cop_01.Dismiss();
                        if (tempBlip_02.Exists() == true)
                        {
                            tempBlip_02.Delete();
                        }

                        state = EAirAssistState.Fleeing;

                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else
                    {
                        // Do nothing
                    }
                }
            }
            else
            {
                // Next(1, 25) yields 1 to 24. Outcomes 1 to 5 each have a 1 in 24 chance, and 6 to
                // 24 (19 chances in 24) reach the final branch.
                var crime_roadrage_outcome = new Random().Next(1, 25);
                // Escalate - Weapon assault
                if (crime_roadrage_outcome == 1)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                // Evade - Fast Speed
                else if (crime_roadrage_outcome == 2)
                {
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80, (VehicleDrivingFlags)262710);
                }
                // Evade - Normal Speed
                else if (crime_roadrage_outcome == 3)
                {
                    // Uses the same flag value as the fast evasion, but at speed 30.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30, (VehicleDrivingFlags)262710);
                }
                // Escalate - Melee assault
                else if (crime_roadrage_outcome == 4)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                // Escalate - Weapon assault
                else if (crime_roadrage_outcome == 5)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon("weapon_switchblade", 500, true);
                    Person_01.Tasks.FightAgainstClosestHatedTarget(200f);
                }
                // flee or no harm done - No Harm Done - Driver Assault
                else
                {
                    // Next(1, 6) yields 1 to 5: 1 starts a pursuit, 2 starts a fast evasion and 3
                    // to 5 leave the suspect as it is. A pursuit therefore ends 19/24 × 1/5 =
                    // 19/120 of road rage callouts.
                    var success = _random.Next(1, 6);
                    if (success == 1)
                    {
                        Cop_01.Dismiss();
                        if (tempBlip_02.Exists() == true)
                        {
                            tempBlip_02.Delete();
                        }

                        state = EAirAssistState.Fleeing;

                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else if(success == 2)
                    {
                        // Unlike outcome 1, this evasion creates no pursuit, so the callout stays
                        // in Investigating until the end key is pressed.
                        Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80, (VehicleDrivingFlags)262710);
                    }
                    else
                    {
                        // Do nothing
                    }
                }
            }
        }
    }
}

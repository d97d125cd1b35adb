using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelraNo.Callouts
{
    [CalloutInfo("StolenMoneyTruck", CalloutProbability.High)]
    public class StolenMoneyTruck : Callout
    {
        /// <summary>
        /// One shared generator, so calls made in quick succession do not start from the same
        /// time-based seed.
        /// </summary>
        private static Random _random = new Random();

        // Basic callout state
        private EStolenMoneyTruckState state;

        // Entities
        private Ped Suspect1;
        private Ped Suspect2;
        private Ped Suspect3;
        private Ped Suspect4;
        private Vehicle SuspectVehicle;

        // Blips
        private Blip SuspectBlip1;
        private Blip SuspectBlip2;
        private Blip SuspectBlip3;
        private Blip SuspectBlip4;

        // Pursuit
        private LHandle Pursuit;

        private Vector3 SpawnPoint;

        private bool PursuitCreated;
        private bool runMissionTimer = false;
        private bool calloutEnded = false;

        /// <summary>
        /// Returns a random vehicle model from a predefined list.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] arrVehicle =
            {
                "prairie", "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble",
                "elegy2", "double", "faggio", "bati2", "bagger", "sanchez", "blade", "chino",
                "dominator", "dominator3", "faction", "sentinel", "sabregt", "stalion",
                "rancherxl", "baller2", "granger", "gresley", "mesa", "seminole2", "seminole",
                "emperor2", "primo", "stanier", "rentalbus", "tourbus", "trash", "banshee",
                "alpha", "blista2", "blista3", "buffalo3", "comet5", "elegy2", "elegy",
                "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2", "euros", "remus",
                "sultan3", "cheetah2", "stromberg", "adder", "banshee2", "sultanrs", "xa21",
                "tractor2", "sadler", "glendale", "bison3", "camper", "journey", "minivan",
                "speedo2"
            };

            // The upper bound of Next is exclusive, so the index runs from 0 to Length - 1. Names
            // listed twice, such as "sentinel" and "elegy2", are twice as likely to be picked.
            int intIndex = _random.Next(0, arrVehicle.Length);
            string strVehicle = arrVehicle[intIndex];

            return strVehicle; // e.g. returns "prairie", "sentinel", etc.
        }

        /// <inheritdoc />
        public override bool OnBeforeCalloutDisplayed()
        {
            // Picks a point 300 to 900 units from the player, then snaps it to the nearest street
            // so the truck spawns on a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));

            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // Keeps the callout from being offered when the player is already within 30 units of
            // the spawn point.
            AddMinimumDistanceCheck(30f, SpawnPoint);
            CalloutMessage = "Stolen Money Truck";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS OFFICER_REQUESTING_BACKUP IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        /// <inheritdoc />
        public override bool OnCalloutAccepted()
        {
            // Create the armored truck
            SuspectVehicle = new Vehicle("stockade", SpawnPoint);
            // Persistence keeps the game from cleaning up the truck while the player is still far
            // away and driving toward it.
            SuspectVehicle.IsPersistent = true;

            // Create a ped in the driver seat
            Suspect1 = new Ped(SuspectVehicle.GetOffsetPositionFront(5f));
            Suspect1.IsPersistent = true;
            // Keeps the suspect from reacting to world events on its own, so it stays seated until
            // the pursuit takes over.
            Suspect1.BlockPermanentEvents = true;
            // A seat index of -1 is the driver's seat. Seats 0, 1 and 2 are the front passenger,
            // rear left and rear right.
            Suspect1.WarpIntoVehicle(SuspectVehicle, -1);

            // Create a ped in the passenger seat
            Suspect2 = new Ped(SuspectVehicle.GetOffsetPositionFront(5f));
            Suspect2.IsPersistent = true;
            Suspect2.BlockPermanentEvents = true;
            Suspect2.WarpIntoVehicle(SuspectVehicle, 0);

            // Create a ped in the rear left seat
            Suspect3 = new Ped(SuspectVehicle.GetOffsetPositionFront(5f));
            Suspect3.IsPersistent = true;
            Suspect3.BlockPermanentEvents = true;
            Suspect3.WarpIntoVehicle(SuspectVehicle, 1);

            // Create a ped in the rear right seat
            Suspect4 = new Ped(SuspectVehicle.GetOffsetPositionFront(5f));
            Suspect4.IsPersistent = true;
            Suspect4.BlockPermanentEvents = true;
            Suspect4.WarpIntoVehicle(SuspectVehicle, 2);

            // Attach blips
            SuspectBlip1 = Suspect1.AttachBlip();
            SuspectBlip1.Color = Color.Yellow;
            // Only the driver's blip draws a GPS route, so the player gets a single route to
            // follow.
            SuspectBlip1.IsRouteEnabled = true;

            SuspectBlip2 = Suspect2.AttachBlip();
            SuspectBlip2.Color = Color.Yellow;
            SuspectBlip2.IsRouteEnabled = false;

            SuspectBlip3 = Suspect3.AttachBlip();
            SuspectBlip3.Color = Color.Yellow;
            SuspectBlip3.IsRouteEnabled = false;

            SuspectBlip4 = Suspect4.AttachBlip();
            SuspectBlip4.Color = Color.Yellow;
            SuspectBlip4.IsRouteEnabled = false;

            // Set initial state
            state = EStolenMoneyTruckState.EnRoute;

            // Start mission logic in a separate fiber
            GameFiber.StartNew(ProcessMissionTimer);

            return base.OnCalloutAccepted();
        }

        /// <inheritdoc />
        public override void Process()
        {
            base.Process();

            // If in EnRoute state, wait for player to get near the vehicle, then start chase
            if (state == EStolenMoneyTruckState.EnRoute &&
                Game.LocalPlayer.Character.DistanceTo(SuspectVehicle) <= 40f)
            {
                // This switches the state to Fleeing, so the proximity check above fires only
                // once.
                StartStolenMoneyTask_01();
            }

            // Check if the pursuit has ended
            if (state == EStolenMoneyTruckState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // Allow player to end the callout with a key
            if (Game.IsKeyDown(Settings.EndCall))
                End();
        }

        /// <inheritdoc />
        public override void End()
        {
            // The base cleanup runs first, then every entity is guarded with Exists because
            // suspects may already be dead or gone.
            base.End();

            // Dismiss all pedestrians
            if (Suspect1.Exists()) Suspect1.Dismiss();
            if (Suspect2.Exists()) Suspect2.Dismiss();
            if (Suspect3.Exists()) Suspect3.Dismiss();
            if (Suspect4.Exists()) Suspect4.Dismiss();

            // Delete blips
            if (SuspectBlip1.Exists()) SuspectBlip1.Delete();
            if (SuspectBlip2.Exists()) SuspectBlip2.Delete();
            if (SuspectBlip3.Exists()) SuspectBlip3.Delete();
            if (SuspectBlip4.Exists()) SuspectBlip4.Delete();

            // Dismiss the vehicle
            if (SuspectVehicle.Exists()) SuspectVehicle.Dismiss();

            Game.DisplayHelp("Callout ended.");
            // Stops the re-tasking loop so that dismissed peds are no longer given combat tasks.
            runMissionTimer = false;
            calloutEnded = true;
        }

        /// <summary>
        /// Builds up a pursuit with all four suspects and, after a delay,
        /// sends the passengers into combat against the player.
        /// </summary>
        public void StartStolenMoneyTask_01()
        {
            // Move to Investigating state
            state = EStolenMoneyTruckState.Investigating;

            // Turn off / remove blips
            SuspectBlip1.IsRouteEnabled = false;
            if (SuspectBlip1.Exists()) SuspectBlip1.Delete();
            if (SuspectBlip2.Exists()) SuspectBlip2.Delete();
            if (SuspectBlip3.Exists()) SuspectBlip3.Delete();
            if (SuspectBlip4.Exists()) SuspectBlip4.Delete();

            // Move to Fleeing state
            state = EStolenMoneyTruckState.Fleeing;

            // Start a pursuit
            Pursuit = Functions.CreatePursuit();
            Functions.AddPedToPursuit(Pursuit, Suspect1);
            Functions.AddPedToPursuit(Pursuit, Suspect2);
            Functions.AddPedToPursuit(Pursuit, Suspect3);
            Functions.AddPedToPursuit(Pursuit, Suspect4);

            // Makes the player an active participant in the pursuit, not just an observer.
            Functions.SetPursuitIsActiveForPlayer(Pursuit, true);

            // Set up relationships for combat
            Suspect2.RelationshipGroup = "Hostiles";
            Suspect3.RelationshipGroup = "Hostiles";
            Suspect4.RelationshipGroup = "Hostiles";

            // Give them a weapon
            Suspect2.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 500, true);
            Suspect3.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 500, true);
            Suspect4.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 500, true);

            // Mark them as hostile toward cops & player
            Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
            Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);

            // Let the others attack after a short delay
            GameFiber.Sleep(8000);
            // Any suspect may have been killed, removed or pulled out of the truck during the
            // wait, so each one is checked again before it is tasked.
            if (SuspectVehicle.Exists())
            {
                // Suspect2 begins Normal Combat
                if (Suspect2.Exists() && Suspect2.IsInVehicle(SuspectVehicle, true) && Suspect2.IsAlive)
                {
                    NativeFunction.Natives.TaskCombatPed(Suspect2, Game.LocalPlayer.Character, 0, 16);
                }

                // Suspect3 begins Normal Combat
                if (Suspect3.Exists() && Suspect3.IsInVehicle(SuspectVehicle, true) && Suspect3.IsAlive)
                {
                    NativeFunction.Natives.TaskCombatPed(Suspect3, Game.LocalPlayer.Character, 0, 16);
                }

                // Suspect4 begins Normal Combat
                if (Suspect4.Exists() && Suspect4.IsInVehicle(SuspectVehicle, true) && Suspect4.IsAlive)
                {
                    NativeFunction.Natives.TaskCombatPed(Suspect4, Game.LocalPlayer.Character, 0, 16);
                }
            }

            // Hands the job of keeping the passengers fighting over to the loop in
            // ProcessMissionTimer.
            runMissionTimer = true;
        }

        /// <summary>
        /// Keeps tasking Suspect2, Suspect3 and Suspect4 to fight the player
        /// while they are alive and still in the vehicle.
        /// </summary>
        private void ProcessMissionTimer()
        {
            // This fiber starts when the callout is accepted but does nothing until
            // runMissionTimer is set.
            while (!calloutEnded)
            {
                // Yields every tick before anything else, so the loop never blocks the game, even
                // while it is idle.
                GameFiber.Yield();

                if (!runMissionTimer)
                    continue;

                if (SuspectVehicle.Exists())
                {
                    // Suspect2 is still in the vehicle and alive
                    if (Suspect2.Exists() && Suspect2.IsInVehicle(SuspectVehicle, true) && Suspect2.IsAlive && !Suspect2.IsInCombat)
                    {
                        // The combat task is issued again when a passenger drops out of combat, so
                        // it is sent back after the player. Passengers who leave the truck or
                        // die are no longer tasked.
                        NativeFunction.Natives.TaskCombatPed(Suspect2, Game.LocalPlayer.Character, 0, 16);
                    }

                    // Suspect3 is still in the vehicle and alive
                    if (Suspect3.Exists() && Suspect3.IsInVehicle(SuspectVehicle, true) && Suspect3.IsAlive && !Suspect3.IsInCombat)
                    {
                        NativeFunction.Natives.TaskCombatPed(Suspect3, Game.LocalPlayer.Character, 0, 16);
                    }

                    // Suspect4 is still in the vehicle and alive
                    if (Suspect4.Exists() && Suspect4.IsInVehicle(SuspectVehicle, true) && Suspect4.IsAlive && !Suspect4.IsInCombat)
                    {
                        NativeFunction.Natives.TaskCombatPed(Suspect4, Game.LocalPlayer.Character, 0, 16);
                    }
                }
            }
        }
    }
}

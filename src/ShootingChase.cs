/*
 * Runs a pursuit callout in which a car carrying four suspects is spawned on a street some
 * distance from the player and turns into a chase with armed passengers. Before the callout is
 * shown, OnBeforeCalloutDisplayed picks the spawn point. On acceptance, OnCalloutAccepted spawns
 * the car, the peds and their blips, then starts a background fiber. Process watches the player's
 * distance and starts the chase at 40 units, then ends the callout when the pursuit stops or the
 * end key is pressed. StartShootingChase_01 and the fiber share the runMissionTimer and
 * calloutEnded flags, which decide when passengers are sent back into combat and when the fiber
 * stops.
 */
using System;
using System.Drawing;
using Rage;
using Rage.Native;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using System.Windows.Forms;

namespace SelraNo.Callouts
{
    [CalloutInfo("ShootingChase", CalloutProbability.Medium)]
    public class ShootingChase : Callout
    {
        /// <summary>
        /// Shared by every instance, so successive callouts keep drawing from one sequence rather
        /// than reseeding each time.
        /// </summary>
        private static Random _random = new Random();
        /// <summary>
        /// Moves from EnRoute to Fleeing; Process reads it to decide whether to start the chase or
        /// to watch the pursuit.
        /// </summary>
        private EShootingChaseState state;
        private Ped Suspect1 = null;
        private Ped Suspect2 = null;
        private Ped Suspect3 = null;
        private Ped Suspect4 = null;
        private Vehicle SuspectVehicle = null;
        private Blip SuspectBlip1 = null;
        private Blip SuspectBlip2 = null;
        private Blip SuspectBlip3 = null;
        private Blip SuspectBlip4 = null;
        /// <summary>
        /// Handle of the pursuit made in StartShootingChase_01; it stays null until then.
        /// </summary>
        private LHandle Pursuit = null;
        private Vector3 SpawnPoint;
        private bool PursuitCreated = false;

        /// <summary>
        /// Picks one model name uniformly; Next's upper bound is exclusive, so with 23 names the
        /// index runs from 0 to 22 and never falls past the end.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] valid_vehicles =
                {
                    "rancherxl",
                    "baller",
                    "baller2",
                    "cavalcade2",
                    "fq2",
                    "dubsta",
                    "gresley",
                    "granger",
                    "landstalker",
                    "mesa",
                    "seminole",
                    "asea",
                    "asterope",
                    "fugitive",
                    "ingot",
                    "intruder",
                    "premier",
                    "stanier",
                    "surge",
                    "warrener", 
                    "tailgater",
                    "buffalo",
                    "kuruma"
                };
            int rand_num = _random.Next(0, valid_vehicles.Length);
            string _valid_vehicle = valid_vehicles[rand_num];
            return _valid_vehicle;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Takes a point 300 to 900 units from the player and snaps it to the nearest street,
            // so the car spawns on a road out of sight.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));
            
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // Keeps the callout from being offered when the player is already within 30 units of
            // the spawn point.
            AddMinimumDistanceCheck(30f, SpawnPoint);
            CalloutMessage = "Pursuit";
            CalloutPosition = SpawnPoint;
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS OFFICER_REQUESTING_BACKUP IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {

            // The model comes from GetUsableVehicle, so each callout may use a different car.
            SuspectVehicle = new Vehicle(GetUsableVehicle(), SpawnPoint);
            SuspectVehicle.IsPersistent = true;

            Suspect1 = new Ped(SuspectVehicle.GetOffsetPositionFront(5.0f));
            Suspect1.IsPersistent = true;
            Suspect1.BlockPermanentEvents = true;
            // Seat -1 is the driver's seat; the other three suspects take seats 0, 1 and 2, so all
            // four start inside the car.
            Suspect1.WarpIntoVehicle(SuspectVehicle, -1);

            Suspect2 = new Ped(SuspectVehicle.GetOffsetPositionFront(5.0f));
            Suspect2.IsPersistent = true;
            Suspect2.BlockPermanentEvents = true;
            Suspect2.WarpIntoVehicle(SuspectVehicle, 0);

            Suspect3 = new Ped(SuspectVehicle.GetOffsetPositionFront(5.0f));
            Suspect3.IsPersistent = true;
            Suspect3.BlockPermanentEvents = true;
            Suspect3.WarpIntoVehicle(SuspectVehicle, 1);

            Suspect4 = new Ped(SuspectVehicle.GetOffsetPositionFront(5.0f));
            Suspect4.IsPersistent = true;
            Suspect4.BlockPermanentEvents = true;
            Suspect4.WarpIntoVehicle(SuspectVehicle, 2);

            // Only the driver's blip carries a GPS route, so the player gets one route line
            // instead of four overlapping ones.
            SuspectBlip1 = Suspect1.AttachBlip();
            SuspectBlip1.Color = System.Drawing.Color.Yellow;
            SuspectBlip1.IsRouteEnabled = true;

            SuspectBlip2 = Suspect2.AttachBlip();
            SuspectBlip2.Color = System.Drawing.Color.Yellow;
            SuspectBlip2.IsRouteEnabled = false;

            SuspectBlip3 = Suspect3.AttachBlip();
            SuspectBlip3.Color = System.Drawing.Color.Yellow;
            SuspectBlip3.IsRouteEnabled = false;

            SuspectBlip4 = Suspect4.AttachBlip();
            SuspectBlip4.Color = System.Drawing.Color.Yellow;
            SuspectBlip4.IsRouteEnabled = false;

            state = EShootingChaseState.EnRoute;

            // The fiber loops until End sets calloutEnded, but it only acts once
            // StartShootingChase_01 sets runMissionTimer.
            GameFiber.StartNew(ProcessMissionTimer);
            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // Fires once: StartShootingChase_01 moves state to Fleeing before it returns. For
            // example, at 45 units the player stays EnRoute, and at 40 the chase begins.
            if ((state == EShootingChaseState.EnRoute) && (Game.LocalPlayer.Character.DistanceTo(SuspectVehicle) <= 40f))
            {
                StartShootingChase_01();
            }

            if(state == EShootingChaseState.Fleeing)
            {
                // Checked every tick from the moment the pursuit exists, so the callout closes
                // itself when the pursuit is over.
                if(!Functions.IsPursuitStillRunning(Pursuit))
                {
                    End();
                }
            }

            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            base.End();
            // Exists is checked first because peds, blips or the car may already be gone, for
            // example blips deleted when the chase started.
            if (Suspect1.Exists()) { Suspect1.Dismiss(); }
            if (Suspect2.Exists()) { Suspect2.Dismiss(); }
            if (Suspect3.Exists()) { Suspect3.Dismiss(); }
            if (Suspect4.Exists()) { Suspect4.Dismiss(); }
            if (SuspectBlip1.Exists()) { SuspectBlip1.Delete(); }
            if (SuspectBlip2.Exists()) { SuspectBlip2.Delete(); }
            if (SuspectBlip3.Exists()) { SuspectBlip3.Delete(); }
            if (SuspectBlip4.Exists()) { SuspectBlip4.Delete(); }
            if (SuspectVehicle.Exists()) { SuspectVehicle.Dismiss(); }
            Game.DisplayHelp("Callout ended.");
            // Clearing calloutEnded lets ProcessMissionTimer leave its loop, which keeps the fiber
            // from touching dismissed peds.
            runMissionTimer = false;
            calloutEnded = true;
        }

        public void StartShootingChase_01()
        {

            state = EShootingChaseState.Investigating;
            SuspectBlip1.IsRouteEnabled = false;

            // The pursuit brings its own markers, so the yellow blips are removed here.
            if(SuspectBlip1.Exists()) { SuspectBlip1.Delete(); }
            if(SuspectBlip2.Exists()) { SuspectBlip2.Delete(); }
            if(SuspectBlip3.Exists()) { SuspectBlip3.Delete(); }
            if(SuspectBlip4.Exists()) { SuspectBlip4.Delete(); }

            // State is set to Fleeing before the sleep below, so Process cannot start this method
            // a second time while it is waiting.
            state = EShootingChaseState.Fleeing;


            Pursuit = Functions.CreatePursuit();
            Functions.AddPedToPursuit(Pursuit, Suspect1);
            Functions.AddPedToPursuit(Pursuit, Suspect2);
            Functions.AddPedToPursuit(Pursuit, Suspect3);
            Functions.AddPedToPursuit(Pursuit, Suspect4);
            Functions.SetPursuitIsActiveForPlayer(Pursuit, true);

            // The driver keeps his default group and no weapon; only the three passengers become
            // hostile and armed.
            Suspect2.RelationshipGroup = "Hostiles";
            Suspect3.RelationshipGroup = "Hostiles";
            Suspect4.RelationshipGroup = "Hostiles";
            Suspect2.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 500, true);
            Suspect3.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 500, true);
            Suspect4.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 500, true);
            Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
            Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);

            // Runs on the fiber that called Process, so the whole Process loop pauses for 8
            // seconds before the passengers are told to fight.
            GameFiber.Sleep(8000);

            if (SuspectVehicle.Exists())
            {
                // A passenger is only tasked if he still exists, is alive and sits in the suspect
                // car, so peds who have bailed out or died are skipped.
                if(Suspect2.Exists() && Suspect2.IsInVehicle(SuspectVehicle, true) && (Suspect2.IsAlive))
                {
                    NativeFunction.Natives.TaskCombatPed(Suspect2, Game.LocalPlayer.Character, 0, 16);
                }

                if(Suspect3.Exists() && Suspect3.IsInVehicle(SuspectVehicle, true) && (Suspect3.IsAlive))
                {
                    NativeFunction.Natives.TaskCombatPed(Suspect3, Game.LocalPlayer.Character, 0, 16);
                }

                if (Suspect4.Exists() && Suspect4.IsInVehicle(SuspectVehicle, true) && (Suspect4.IsAlive))
                {
                    NativeFunction.Natives.TaskCombatPed(Suspect4, Game.LocalPlayer.Character, 0, 16);
                }
            }
            // Hands retasking over to ProcessMissionTimer from this point on.
            runMissionTimer = true;

        }

        /// <summary>
        /// Set true only after the first combat orders go out, and set false again by End.
        /// </summary>
        private bool runMissionTimer = false;
        /// <summary>
        /// Set only by End; it is the loop condition of ProcessMissionTimer.
        /// </summary>
        private bool calloutEnded = false;
        /// <summary>
        /// Runs on its own fiber for the life of the callout; the loop exits once the callout
        /// ends, while clearing runMissionTimer alone only stops the retasking, not the fiber.
        /// </summary>
        private void ProcessMissionTimer()
        {
            while (!calloutEnded)
            {
                // Yields each pass so the loop runs once per game tick without blocking other
                // fibers.
                GameFiber.Yield();

                if (runMissionTimer)
                {
                    // Once the car is gone, no passenger can be in it, so retasking stops.
                    if (SuspectVehicle.Exists())
                    {
                        // Combat is issued again when a passenger alive and still in the car drops
                        // out of combat, so it is sent back after the player.
                        if (Suspect2.Exists() && Suspect2.IsInVehicle(SuspectVehicle, true) && (Suspect2.IsAlive) && !Suspect2.IsInCombat)
                        {
                            NativeFunction.Natives.TaskCombatPed(Suspect2, Game.LocalPlayer.Character, 0, 16);
                        }

                        if (Suspect3.Exists() && Suspect3.IsInVehicle(SuspectVehicle, true) && (Suspect3.IsAlive) && !Suspect3.IsInCombat)
                        {
                            NativeFunction.Natives.TaskCombatPed(Suspect3, Game.LocalPlayer.Character, 0, 16);
                        }

                        if (Suspect4.Exists() && Suspect4.IsInVehicle(SuspectVehicle, true) && (Suspect4.IsAlive) && !Suspect4.IsInCombat)
                        {
                            NativeFunction.Natives.TaskCombatPed(Suspect4, Game.LocalPlayer.Character, 0, 16);
                        }
                    }
                }
            }
        }
    }
}

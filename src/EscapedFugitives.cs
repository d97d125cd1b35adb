/*
 * Runs a callout in which a vehicle carrying four escaped prisoners spawns on a street 300 to 900
 * units from the player and becomes a pursuit once the player closes in. OnBeforeCalloutDisplayed
 * fixes SpawnPoint. OnCalloutAccepted builds the vehicle, its occupants and a route blip there.
 * Process checks distance each tick and swaps the blip for an LSPDFR pursuit at 80 units.
 * PursuitCreated guards that one-time switch and also gates the end check, so the callout finishes
 * only when a pursuit has started and stopped, or on the end key.
 */
using System;
using System.Drawing;
using Rage;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
namespace SelraNo.Callouts
{
    [CalloutInfo("EscapedFugitives", CalloutProbability.High)]
    public class EscapedFugitives : Callout
    {
        private Rage.Ped Suspect1;
        private Rage.Ped Suspect2;
        private Rage.Ped Suspect3;
        private Rage.Ped Suspect4;
        private Rage.Vehicle SuspectVehicle;
        private Blip SuspectBlip1;
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private bool PursuitCreated;
        /// <summary>
        /// Shared across all instances, so successive vehicle picks draw from one sequence.
        /// </summary>
        private static Random _random = new Random();

        /// <summary>
        /// Next(0, 3) returns 0, 1 or 2, so each of the three model names is equally likely.
        /// </summary>
        public static string GetUsableVehicle() {
            string[] possibleVehicles = { "policet", "pbus", "fbi" };
            int randomIndex = _random.Next(0, possibleVehicles.Length);
            string chosenVehicle = possibleVehicles[randomIndex];
            return chosenVehicle;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Around(300f, 900f) takes a point 300 to 900 units from the player, and the street
            // lookup moves it onto a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // The callout is not offered while the player is already within 30 units of the spawn
            // point.
            AddMinimumDistanceCheck(30f, SpawnPoint);
            CalloutMessage = "Escaped Fugitives";
            CalloutPosition = SpawnPoint;
            Functions.PlayScannerAudioUsingPosition(
                "INSERT_04 ATTENTION_ALL_UNITS OFFICER_REQUESTING_BACKUP IN_OR_ON_POSITION OUTRO_03",
                SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            SuspectVehicle = new Vehicle(GetUsableVehicle(), SpawnPoint);
            SuspectVehicle.IsPersistent = true;
            // Each prisoner is created five units ahead of the vehicle and then warped in. Seats
            // -1, 0, 1 and 2 are the driver and three passenger seats, so each of the four gets
            // its own seat.
            Suspect1 = new Ped("u_m_y_prisoner_01", SuspectVehicle.GetOffsetPositionFront(5f), 0f);
            Suspect1.IsPersistent = true;
            // BlockPermanentEvents keeps the ped from reacting to the world on its own, so it
            // stays seated until the pursuit takes control.
            Suspect1.BlockPermanentEvents = true;
            Suspect1.WarpIntoVehicle(SuspectVehicle, -1);
            Suspect2 = new Ped("s_m_y_prismuscl_01", SuspectVehicle.GetOffsetPositionFront(5f), 0f);
            Suspect2.IsPersistent = true;
            Suspect2.BlockPermanentEvents = true;
            Suspect2.WarpIntoVehicle(SuspectVehicle, 0);
            Suspect3 = new Ped("s_m_y_prisoner_01", SuspectVehicle.GetOffsetPositionFront(5f), 0f);
            Suspect3.IsPersistent = true;
            Suspect3.BlockPermanentEvents = true;
            Suspect3.WarpIntoVehicle(SuspectVehicle, 1);
            Suspect4 = new Ped("u_m_y_prisoner_01", SuspectVehicle.GetOffsetPositionFront(5f), 0f);
            Suspect4.IsPersistent = true;
            Suspect4.BlockPermanentEvents = true;
            Suspect4.WarpIntoVehicle(SuspectVehicle, 2);
            // Only the driver gets a blip, and its route guides the player to the vehicle until
            // the pursuit starts.
            SuspectBlip1 = Suspect1.AttachBlip();
            SuspectBlip1.Color = Color.Yellow;
            SuspectBlip1.IsRouteEnabled = true;
            PursuitCreated = false;
            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();
            // Runs once: PursuitCreated becomes true at the end of this block, so later ticks skip
            // it even while the player stays within 80 units.
            if (!PursuitCreated && Game.LocalPlayer.Character.DistanceTo(SuspectVehicle) <= 80f)
            {
                SuspectBlip1.IsRouteEnabled = false;
                if (SuspectBlip1.Exists())
                {
                    SuspectBlip1.Delete();
                }
                Pursuit = Functions.CreatePursuit();
                Functions.AddPedToPursuit(Pursuit, Suspect1);
                Functions.AddPedToPursuit(Pursuit, Suspect2);
                Functions.AddPedToPursuit(Pursuit, Suspect3);
                Functions.AddPedToPursuit(Pursuit,Suspect4);
                Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                PursuitCreated = true;
            }
            // Checked only after the pursuit exists, because Pursuit is not assigned before that.
            if (PursuitCreated && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            // The Exists checks below allow for peds or the vehicle already being gone by the time
            // the callout ends.
            base.End();
            if (Suspect1.Exists())
            {
                Suspect1.Dismiss();
            }
            if (Suspect2.Exists())
            {
                Suspect2.Dismiss();
            }
            if (Suspect3.Exists())
            {
                Suspect3.Dismiss();
            }
            if (Suspect4.Exists())
            {
                Suspect4.Dismiss();
            }
            if (SuspectBlip1.Exists())
            {
                SuspectBlip1.Delete();
            }
            if (SuspectVehicle.Exists())
            {
                SuspectVehicle.Dismiss();
            }
            Game.DisplayHelp("Callout ended.");
        }
    }
}

/*
 * Runs a callout that spawns a small vehicle towing a light trailer on a nearby street, sends it
 * cruising, and turns it into a pursuit once the player comes within range. The callout lifecycle
 * drives it: a spawn point is chosen before display, entities are created on acceptance, Process
 * starts and then monitors the pursuit each tick, and End releases the entities. PursuitCreated
 * ensures the pursuit is built once.
 */
using System;
using System.Drawing;
using Rage;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;

namespace SelraNo.Callouts
{
    [CalloutInfo("TrailerChaseSmall", CalloutProbability.High)]
    public class TrailerChaseSmall : Callout
    {
        private Ped Suspect;
        private Vehicle SuspectVehicle;
        private Vehicle SuspectTrailer;
        private Blip SuspectBlip;
        private LHandle Pursuit;

        private Vector3 SpawnPoint;
        private bool PursuitCreated;
        /// <summary>
        /// A single static generator feeds both pickers, so picks in quick succession do not each
        /// start a new generator.
        /// </summary>
        private static Random _random = new Random();

        public static string GetUsableVehicle()
        {
            string[] models = new string[] { "bison", "bison2", "bison3" };
            // The exclusive upper bound gives an index from 0 to 2 for the three names.
            int index = _random.Next(0, models.Length);
            string model = models[index];

            return model;
        }
        public static string GetUsableTrailer()
        {
            string[] models = new string[] { "boattrailer", "trailersmall" };
            // Two names here, so the index is 0 or 1.
            int index = _random.Next(0, models.Length);
            string model = models[index];

            return model;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // A random point 300 to 900 units away is moved onto a street so the vehicle starts on
            // a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            AddMinimumDistanceCheck(30f, SpawnPoint);

            CalloutMessage = "Pursuit";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS OFFICER_REQUESTING_BACKUP IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            SuspectVehicle = new Vehicle(GetUsableVehicle(), SpawnPoint);
            SuspectVehicle.IsPersistent = true;

            // The trailer is placed 10.8 units along the vehicle's own Y axis before being hitched
            // by the Trailer assignment further down.
            SuspectTrailer = new Vehicle(GetUsableTrailer(), SuspectVehicle.GetOffsetPosition(new Vector3(0f, 10.8f, 0f)));
            SuspectTrailer.IsPersistent = true;

            Suspect = new Ped(SuspectVehicle.GetOffsetPositionFront(5f));
            Suspect.IsPersistent = true;
            Suspect.BlockPermanentEvents = true;
            // Seat -1 puts the ped in the driver's seat, so it can take the cruise task.
            Suspect.WarpIntoVehicle(SuspectVehicle, -1);

            SuspectVehicle.Trailer = SuspectTrailer;

            SuspectBlip = Suspect.AttachBlip();
            SuspectBlip.Color = Color.Yellow;
            SuspectBlip.IsRouteEnabled = true;

            // Speed 60 with FollowTraffic keeps the suspect driving normally until the pursuit
            // begins.
            Suspect.Tasks.CruiseWithVehicle(SuspectVehicle, 60, VehicleDrivingFlags.FollowTraffic);

            PursuitCreated = false;

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // Fires once, the first tick the player is within 100 units. Setting PursuitCreated
            // blocks any second pursuit, and the route blip is dropped for the pursuit's own
            // tracking.
            if (!PursuitCreated && Game.LocalPlayer.Character.DistanceTo(SuspectVehicle) <= 100f)
            {
                SuspectBlip.IsRouteEnabled = false;
                if (SuspectBlip.Exists())
                    SuspectBlip.Delete();

                Pursuit = Functions.CreatePursuit();
                Functions.AddPedToPursuit(Pursuit, Suspect);
                Functions.SetPursuitIsActiveForPlayer(Pursuit, true);

                PursuitCreated = true;
            }

            // Ends the callout once LSPDFR reports the pursuit is no longer running.
            if (PursuitCreated && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        /// <summary>
        /// Cleanup dismisses the driver, vehicle and trailer instead of deleting them, and guards
        /// each with Exists in case the game already removed it.
        /// </summary>
        public override void End()
        {
            base.End();

            if (Suspect.Exists())
                Suspect.Dismiss();

            if (SuspectBlip.Exists())
                SuspectBlip.Delete();

            if (SuspectVehicle.Exists())
                SuspectVehicle.Dismiss();

            if (SuspectTrailer.Exists())
                SuspectTrailer.Dismiss();

            Game.DisplayHelp("Callout ended.");
        }
    }
}

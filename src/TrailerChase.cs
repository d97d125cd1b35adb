/*
 * Runs a callout in which a truck pulling a trailer is spawned on a street near the player and
 * becomes a pursuit once the player gets close. OnBeforeCalloutDisplayed picks SpawnPoint.
 * OnCalloutAccepted builds the driver, truck, trailer and blip there. Process runs each tick to
 * start the pursuit once and then watch it. End dismisses what was spawned. SpawnPoint and
 * PursuitCreated carry state between these stages.
 */
using System;
using System.Drawing;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;

namespace SelraNo.Callouts
{
    [CalloutInfo("TrailerChase", CalloutProbability.High)]
    public class TrailerChase : Callout
    {
        private Ped Suspect;
        private Vehicle SuspectVehicle;
        private Vehicle SuspectTrailer;
        private Blip SuspectBlip;
        private LHandle Pursuit;

        private Vector3 SpawnPoint;
        private bool PursuitCreated;
        /// <summary>
        /// One static instance serves both model pickers, so repeated calls draw from one sequence
        /// instead of each creating a fresh generator.
        /// </summary>
        private static Random _random = new Random();

        public static string GetUsableVehicle()
        {
            string[] models = new string[] { "hauler", "phantom" };
            // Next excludes its upper bound, so with two names the index is 0 or 1 and never out
            // of range.
            int index = _random.Next(0, models.Length);
            string model = models[index];

            return model;
        }
        public static string GetUsableTrailer()
        {
            string[] models = new string[] { "trailers", "trailers2", "trailers3", "trailers4", "tanker", "tr3", "tr4" };
            // With seven names the index falls between 0 and 6, each equally likely.
            int index = _random.Next(0, models.Length);
            string model = models[index];

            return model;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Takes a random point 300 to 900 units from the player and snaps it to a street
            // position, so the rig spawns on a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // The callout is not shown while the player is within 30 units of the chosen point.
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

            // The trailer spawns 10.8 units along the truck's own Y axis and is coupled by the
            // Trailer assignment below.
            SuspectTrailer = new Vehicle(GetUsableTrailer(), SuspectVehicle.GetOffsetPosition(new Vector3(0f, 10.8f, 0f)));
            SuspectTrailer.IsPersistent = true;

            Suspect = new Ped(SuspectVehicle.GetOffsetPositionFront(5f));
            Suspect.IsPersistent = true;
            Suspect.BlockPermanentEvents = true;
            // Seat -1 is the driver's seat. BlockPermanentEvents keeps the ped on its task instead
            // of reacting to surroundings.
            Suspect.WarpIntoVehicle(SuspectVehicle, -1);

            SuspectVehicle.Trailer = SuspectTrailer;

            SuspectBlip = Suspect.AttachBlip();
            SuspectBlip.Color = Color.Yellow;
            SuspectBlip.IsRouteEnabled = true;

            // Cruises at speed 60 obeying traffic until Process hands the suspect to a pursuit.
            Suspect.Tasks.CruiseWithVehicle(SuspectVehicle, 60, VehicleDrivingFlags.FollowTraffic);

            PursuitCreated = false;

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // PursuitCreated stays true afterwards, so this block runs only on the first tick the
            // player is within 100 units of the truck. The route blip is removed because the
            // pursuit takes over tracking.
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

            // Checked only after creation, so a pursuit that has not started yet cannot end the
            // callout.
            if (PursuitCreated && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // Pressing the key held in Settings.EndCall ends the callout at any point after
            // acceptance.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            // Persistent entities are dismissed back to the game while the blip is deleted
            // outright. Each Exists check skips anything already gone.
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

/*
 * Offers a foot-pursuit callout at a street position found between 300 and 900 units from the
 * player and, once accepted, spawns one suspect with a yellow routed blip and requests an air
 * unit. Process waits until the player is within 400 units, then replaces the blip with an LSPDFR
 * pursuit holding the suspect and calls two local units; it ends the callout when that pursuit
 * stops running or the configured end key is pressed. PursuitCreated carries this one-way switch
 * between frames, and End releases the suspect and removes any remaining blip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LSPD_First_Response;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;

namespace SelraNo.Callouts
{
    [CalloutInfo("Footchase", CalloutProbability.VeryLow)]
    public class Footchase : Callout
    {
        private Ped Person_01;
        private Blip SuspectBlip;
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        /// <summary>
        /// Flips to true once, when the pursuit is built; it keeps Process from creating a second
        /// pursuit and gates the running check.
        /// </summary>
        private bool PursuitCreated;
        private static Random _random = new Random();
        public override bool OnBeforeCalloutDisplayed()
        {
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            AddMinimumDistanceCheck(30f, SpawnPoint);
            CalloutMessage = ("Foot Pursuit");
            CalloutPosition = (SpawnPoint);
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT SUSPECT_FLEEING_CRIMESCENE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Footchase~w~", "Vehicle chase suspect has bailed and is now on foot, units requesting assistance.");
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = (true);
            Person_01.BlockPermanentEvents = (true);
            SuspectBlip = Person_01.AttachBlip();
            SuspectBlip.Color = (Color.Yellow);
            SuspectBlip.IsRouteEnabled = (true);
            // Starting false means the first Process frame within 400 units builds the pursuit.
            PursuitCreated = (false);
            Functions.RequestBackup(Person_01.Position, EBackupResponseType.Pursuit, EBackupUnitType.AirUnit);

            return base.OnCalloutAccepted();
        }
        public override void Process()
        {
            base.Process();
            // Until this distance is reached the player follows the blip route; e.g. accepting at
            // 700 units keeps the route on until the gap closes to 400.
            if (!PursuitCreated && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 400f)
            {
                SuspectBlip.IsRouteEnabled = (false);
                if (EntityExtensions.Exists(SuspectBlip))
                {
                    // The blip is deleted here so the pursuit takes over tracking the suspect.
                    SuspectBlip.Delete();
                }
                Pursuit = Functions.CreatePursuit();
                Functions.AddPedToPursuit(Pursuit, Person_01);
                Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                PursuitCreated = (true);
                // Requested twice, so two local units are sent, in addition to the air unit called
                // on acceptance.
                Functions.RequestBackup(Person_01.Position, EBackupResponseType.Pursuit, EBackupUnitType.LocalUnit);
                Functions.RequestBackup(Person_01.Position, EBackupResponseType.Pursuit, EBackupUnitType.LocalUnit);
            }
            if (PursuitCreated)
            {
                // Checked only after PursuitCreated, since Pursuit has no handle before then.
                if (!Functions.IsPursuitStillRunning(Pursuit))
                {
                    End();
                }
            }
            // The end key comes from Settings.EndCall rather than a fixed key.
            if (Game.IsKeyDown(Settings.EndCall)) End();
        }
        public override void End()
        {
            base.End();
            if (EntityExtensions.Exists(Person_01))
            {
                Person_01.Dismiss();
            }
            // Process may already have deleted the blip, so it is checked for existence before
            // deleting.
            if (EntityExtensions.Exists(SuspectBlip))
            {
                SuspectBlip.Delete();
            }


            Game.DisplayHelp("Callout ended.");
        }
    }
}

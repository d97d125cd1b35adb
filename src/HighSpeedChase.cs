/*
 * Builds a pursuit callout: a lone suspect drives a random vehicle on a street 300 to 900 units
 * from the player. Once the player comes within 80 units of the vehicle, Process turns this into
 * an LSPD First Response pursuit. PursuitCreated gates both the one-time pursuit start and the
 * check that ends the callout when the pursuit stops.
 */
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using RAGENativeUI;

#pragma warning disable CS0168

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPD First Response under this name, offered at medium probability.
    /// </summary>
    [CalloutInfo("HighSpeedChase", CalloutProbability.Medium)]
    
    public class HighSpeedChase : Callout
    {
        private static Random _random = new Random();
        private Ped Suspect;
        private Vehicle SuspectVehicle;
        private Blip SuspectBlip;
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        /// <summary>
        /// False until the pursuit exists; stops Process from creating a second pursuit or querying
        /// a Pursuit handle that is still unset.
        /// </summary>
        private bool PursuitCreated;
        
        /// <summary>
        /// Picks uniformly from 65 entries; sentinel and elegy2 are each listed twice, so each
        /// comes up 2 times in 65 instead of 1.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] Vehicles = new string[]
            {
                "prairie", "rhapsody", "cogcabrio", "f620", "felon2",
                "sentinel", "rubble", "elegy2", "double", "faggio", "bati2",
                "bagger", "sanchez", "blade", "chino", "dominator", "dominator3",
                "faction", "sentinel", "sabregt", "stalion", "rancherxl", "baller2",
                "granger", "gresley", "mesa", "seminole2", "seminole", "emperor2",
                "primo", "stanier", "rentalbus", "tourbus", "trash", "banshee",
                "alpha", "blista2", "blista3", "buffalo3", "comet5", "elegy2",
                "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2",
                "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder",
                "banshee2", "sultanrs", "xa21", "tractor2", "sadler", "glendale",
                "bison3", "camper", "journey", "minivan", "speedo2"
            };
            var index = _random.Next(0, Vehicles.Length);
            var Vehicle = Vehicles[index];
            return Vehicle;
        }
        
        public override bool OnBeforeCalloutDisplayed()
        {
            // Around(300, 900) gives a random point in that distance band from the player, and
            // GetNextPositionOnStreet snaps it onto a road so the vehicle spawns on a street.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300.00f, 900.00f));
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
            // The ped is created 5 units ahead of the vehicle and then warped into seat -1, the
            // driver's seat.
            Suspect = new Ped(SuspectVehicle.GetOffsetPositionFront(5.0f));
            Suspect.IsPersistent = true;
            Suspect.BlockPermanentEvents = true;
            Suspect.WarpIntoVehicle(SuspectVehicle, -1);
            // A yellow blip with a route guides the player to the suspect until the pursuit
            // starts.
            SuspectBlip = Suspect.AttachBlip();
            SuspectBlip.Color = Color.Yellow;
            SuspectBlip.IsRouteEnabled = true;
            PursuitCreated = false;
            return base.OnCalloutAccepted();
        }
		
        public override void Process()
        {
            base.Process();
            // Distance is measured to the vehicle rather than the ped, and the 80-unit trigger
            // fires only once because PursuitCreated is set inside.
            if (!PursuitCreated && Game.LocalPlayer.Character.DistanceTo(SuspectVehicle) <= 80f)
            {
                SuspectBlip.IsRouteEnabled = false;
				if (SuspectBlip != null && SuspectBlip.Exists()) { SuspectBlip.Delete(); }
                Pursuit = Functions.CreatePursuit();
                Functions.AddPedToPursuit(Pursuit, Suspect);
				Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                PursuitCreated = true;
            }
			// Ends the callout once LSPD First Response reports the pursuit is no longer running.
			if (PursuitCreated && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
			if (Game.IsKeyDown(Settings.EndCall)) { End(); }
        }
		
        /// <summary>
        /// Dismisses the suspect and vehicle and deletes the blip, each guarded so unassigned or
        /// already removed entities are skipped.
        /// </summary>
        public override void End()
        {
            base.End();
            if (Suspect != null && Suspect.Exists()) { Suspect.Dismiss(); }
            if (SuspectBlip != null && SuspectBlip.Exists()) { SuspectBlip.Delete(); }
            if (SuspectVehicle != null && SuspectVehicle.Exists()) { SuspectVehicle.Dismiss(); }
            Game.DisplayHelp("Callout ended.");
        }
    }
}

/*
 * Serves as the LSPDFR plugin entry point. Initialize subscribes to duty changes, logs the
 * assembly version, runs the blocking update check, loads Settings from the INI file and hooks
 * assembly resolution, in that order. Each time the player goes on duty, RegisterCallouts hands
 * LSPDFR every callout type whose Settings flag is true at that moment. The two static helpers
 * scan LSPDFR's loaded user plugins: one answers runtime assembly-resolution requests, the other
 * checks whether a named plugin is loaded at or above a minimum version.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using SelraNo.Callouts;
using Rage;
using System.ComponentModel.Design;
using System.Reflection;

namespace SelraNo
{
    /// <summary>
    /// This is a lib file for Obronix's Callouts.
    /// You need to register this file in LSPDFR in order to use this.
    /// </summary>

    public class Main : Plugin
    {
        /// <summary>
        /// RegisterCallouts reads the flags when the duty event fires, not when the handler is
        /// subscribed. So the ini values apply to any duty change that arrives after LoadSettings
        /// returns.
        /// </summary>
        public override void Initialize()
        {
            Functions.OnOnDutyStateChanged += OnDutyStateChangedHandler;
            Game.LogTrivial($"Plugin SelraNo {Assembly.GetExecutingAssembly().GetName().Version} by SampleAuthor has been initialised.");
            // Synchronous network call: Initialize does not continue until the download finishes
            // or fails. Its true/false result is discarded, so the only effect is the notification
            // and console output.
            VersionChecker.PluginCheck.isUpdateAvailable();
            Settings.LoadSettings();
            // Registered last, so assembly-resolution failures raised during the steps above are
            // not routed to LSPDFRResolveEventHandler.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(LSPDFRResolveEventHandler);
        }

        public override void Finally()
        {
            Game.LogTrivial("Selrano has been cleaned up.");
        }

        /// <summary>
        /// Receives every duty change. Going off duty does nothing, and each return to duty runs
        /// registration and the notification again.
        /// </summary>
        static void OnDutyStateChangedHandler(bool OnDuty)
        { // load a notification about our callouts
            if (OnDuty)
            {
                RegisterCallouts();
                // The version in this notification is fixed text and is not read from the
                // assembly, unlike the log line in Initialize.
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~v3.0.0 ~o~SampleDev", "~w~has been loaded. Please join my ~b~Discord ~w~ for early releases and to post bugs / suggestions.");
            }
        }

        /// <summary>
        /// Checks each Settings flag on its own and registers the matching callout type when it is
        /// true; a false flag just skips that type. For example, ShotSpotter=false under [Callouts]
        /// in SelraNo.ini leaves ShotSpotter unregistered while the others still register. Adding a
        /// callout takes a flag field in Settings, a read in LoadSettings and a block here.
        /// </summary>
        static void RegisterCallouts()
        {
            if (Settings.HighSpeedChase)
            {
                Functions.RegisterCallout(typeof(HighSpeedChase));
            }
            if (Settings.DisorderlyConduct)
            {
               Functions.RegisterCallout(typeof(DisorderlyConduct));
            }
            if (Settings.TrafficAccident)
            {
               Functions.RegisterCallout(typeof(TrafficAccident));
            }
            if (Settings.SuspectWarrant)
            {
               Functions.RegisterCallout(typeof(SuspectWarrant));
            }
            if (Settings.SuspiciousVehicle)
            {
               Functions.RegisterCallout(typeof(SuspiciousVehicle));
            }
            if (Settings.UnknownTrouble)
            {
               Functions.RegisterCallout(typeof(UnknownTrouble));
            }
            if (Settings.Testing)
            {
               Functions.RegisterCallout(typeof(Testing));
            }
            if (Settings.SilentAlarm)
            {
               Functions.RegisterCallout(typeof(SilentAlarm));
            }
            if (Settings.TransitAssistance)
            {
               Functions.RegisterCallout(typeof(TransitAssistance));
            }
            if (Settings.Solicitation)
            {
               Functions.RegisterCallout(typeof(Solicitation));
            }
            if (Settings.PoliceImpersonator)
            {
               Functions.RegisterCallout(typeof(PoliceImpersonator));
            }
            if (Settings.SecurityAssistance)
            {
               Functions.RegisterCallout(typeof(SecurityAssistance));
            }
            if (Settings.Shoplifting)
            {
               Functions.RegisterCallout(typeof(Shoplifting));
            }
            if (Settings.Shoplifting2)
            {
               Functions.RegisterCallout(typeof(Shoplifting2));
            }
            if (Settings.BarFight)
            {
               Functions.RegisterCallout(typeof(BarFight));
            }
            if (Settings.BackupRequired)
            {
               Functions.RegisterCallout(typeof(BackupRequired));
            }
            if (Settings.TrailerChase)
            {
               Functions.RegisterCallout(typeof(TrailerChase));
            }
            if (Settings.Roadkill)
            {
               Functions.RegisterCallout(typeof(Roadkill));
            }
            if (Settings.StolenBike)
            {
               Functions.RegisterCallout(typeof(StolenBike));
            }
            if (Settings.VehicleBOLO)
            {
               Functions.RegisterCallout(typeof(VehicleBOLO));
            }
            if (Settings.DisabledVehicle)
            {
               Functions.RegisterCallout(typeof(DisabledVehicle));
            }
            if (Settings.ObjectInRoad)
            {
               Functions.RegisterCallout(typeof(ObjectInRoad));
            }
            if (Settings.AnimalInRoadWay)
            {
               Functions.RegisterCallout(typeof(AnimalInRoadWay));
            }
            if (Settings.TrafficStopBackup)
            {
               Functions.RegisterCallout(typeof(TrafficStopBackup));
            }
            if (Settings.ActiveShooter)
            {
               Functions.RegisterCallout(typeof(ActiveShooter));
            }
            if (Settings.TrafficBreak)
            {
               Functions.RegisterCallout(typeof(TrafficBreak));
            }
            if (Settings.FireAssist)
            {
               Functions.RegisterCallout(typeof(FireAssist));
            }
            if (Settings.AbandonedVehicle)
            {
               Functions.RegisterCallout(typeof(AbandonedVehicle));
            }
            if (Settings.VehicleOnTrainTracks)
            {
               Functions.RegisterCallout(typeof(VehicleOnTrainTracks));
            }
            if (Settings.VehicleInDitch)
            {
               Functions.RegisterCallout(typeof(VehicleInDitch));
            }
            if (Settings.TrailerChaseSmall)
            {
               Functions.RegisterCallout(typeof(TrailerChaseSmall));
            }
            if (Settings.Footchase)
            {
               Functions.RegisterCallout(typeof(Footchase));
            }
            if (Settings.PersonWithWeapon)
            {
               Functions.RegisterCallout(typeof(PersonWithWeapon));
            }
            if (Settings.AirAssist)
            {
               Functions.RegisterCallout(typeof(AirAssist));
            }
            if (Settings.StreetFight)
            {
               Functions.RegisterCallout(typeof(StreetFight));
            }
            if (Settings.OfficerDown)
            {
               Functions.RegisterCallout(typeof(OfficerDown));
            }
            if (Settings.PedestrianHit)
            {
               Functions.RegisterCallout(typeof(PedestrianHit));
            }
            if (Settings.MutualAidChase)
            {
               Functions.RegisterCallout(typeof(MutualAidChase));
            }
            if (Settings.Domestic)
            {
               Functions.RegisterCallout(typeof(Domestic));
            }
            if (Settings.StolenMoneyTruck)
            {
               Functions.RegisterCallout(typeof(StolenMoneyTruck));
            }
            if (Settings.GunStoreRobbery)
            {
               Functions.RegisterCallout(typeof(GunStoreRobbery));
            }
            if (Settings.RoadRage)
            {
               Functions.RegisterCallout(typeof(RoadRage));
            }
            if (Settings.RoadRage2)
            {
               Functions.RegisterCallout(typeof(RoadRage2));
            }
            if (Settings.PetTrapped)
            {
               Functions.RegisterCallout(typeof(PetTrapped));
            }
            if (Settings.PCPOverdose)
            {
               Functions.RegisterCallout(typeof(PCPOverdose));
            }
            if (Settings.ShootingChase)
            {
               Functions.RegisterCallout(typeof(ShootingChase));
            }
            if (Settings.DepartmentOperation)
            {
               Functions.RegisterCallout(typeof(DepartmentOperation));
            }
            if (Settings.EscapedFugitives)
            {
               Functions.RegisterCallout(typeof(EscapedFugitives));
            }
            if (Settings.Escort)
            {
               Functions.RegisterCallout(typeof(Escort));
            }
            if (Settings.Escort2)
            {
               Functions.RegisterCallout(typeof(Escort2));
            }
            if (Settings.TrafficControl)
            {
               Functions.RegisterCallout(typeof(TrafficControl));
            }
            if (Settings.FlockHit)
            {
               Functions.RegisterCallout(typeof(FlockHit));
            }
            if (Settings.ShotSpotter)
            {
               Functions.RegisterCallout(typeof(ShotSpotter));
            }
            if (Settings.VehicleInCanal)
            {
               Functions.RegisterCallout(typeof(VehicleInCanal));
            }
        }

        public static Assembly LSPDFRResolveEventHandler(object sender, ResolveEventArgs args)
        {
            foreach (var assembly in Functions.GetAllUserPlugins())
            {
                if (args.Name.ToLower().Contains(assembly.GetName().Name.ToLower()))
                {
                    return assembly;
                }
            }
            // With no match, null tells the runtime this handler could not supply the assembly.
            // Loading then fails unless another handler resolves it.
            return null;
        }

        /// <summary>
        /// Reports whether a user plugin with exactly this name, ignoring case, is loaded. When
        /// miniversion is given, it also requires that plugin's version to be at least that value.
        /// </summary>
        public static bool IsLSPDFRPluginRunning(string Plugin, Version miniversion = null)
        {
            foreach (Assembly assembly in Functions.GetAllUserPlugins())
            {
                AssemblyName an = assembly.GetName();

                // Unlike the resolve handler, this compares whole names, so Alp does not match
                // Alpha.
                if (an.Name.ToLower() == Plugin.ToLower())
                {
                    if (miniversion == null || an.Version.CompareTo(miniversion) >= 0) { return true; }
                }
            }
            // Reached when no plugin has the name or none of those with it meets the minimum
            // version.
            return false;
        }
    }
}

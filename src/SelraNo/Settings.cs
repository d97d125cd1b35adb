/*
 * Keeps the plugin's configuration in static fields shared across the process. These hold one flag
 * per callout type, which Main.RegisterCallouts reads on each return to duty, plus model lists for
 * spawned officers and other characters, two key bindings, a shared Random and the assembly
 * version text. Field initializers give the defaults. LoadSettings then reads SelraNo.ini through
 * Rage's InitializationFile and replaces the flags, model lists and keys from the Callouts,
 * Settings and Keys sections. No value is written back to the file.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using Rage;

namespace SelraNo
{
    internal static class Settings
    {
        /// <summary>
        /// Every callout flag starts true, and LoadSettings also passes true as the fallback. So a
        /// callout whose key is absent from the ini stays enabled, and only an explicit false turns
        /// one off.
        /// </summary>
        internal static bool HighSpeedChase = true;
        internal static bool DisorderlyConduct = true;
        internal static bool TrafficAccident = true;
        internal static bool SuspectWarrant = true;
        internal static bool SuspiciousVehicle = true;
        internal static bool UnknownTrouble = true;
        internal static bool Testing = true;
        internal static bool SilentAlarm = true;
        internal static bool TransitAssistance = true;
        internal static bool Solicitation = true;
        internal static bool PoliceImpersonator = true;
        internal static bool SecurityAssistance = true;
        internal static bool Shoplifting = true;
        internal static bool Shoplifting2 = true;
        internal static bool BarFight = true;
        internal static bool BackupRequired = true;
        internal static bool TrailerChase = true;
        internal static bool Roadkill = true;
        internal static bool StolenBike = true;
        internal static bool VehicleBOLO = true;
        internal static bool DisabledVehicle = true;
        internal static bool ObjectInRoad = true;
        internal static bool AnimalInRoadWay = true;
        internal static bool TrafficStopBackup = true;
        internal static bool ActiveShooter = true;
        internal static bool TrafficBreak = true;
        internal static bool AbandonedVehicle = true;
        internal static bool VehicleOnTrainTracks = true;
        internal static bool VehicleInDitch = true;
        internal static bool FireAssist = true;
        internal static bool TrailerChaseSmall = true;
        internal static bool Footchase = true;
        internal static bool PersonWithWeapon = true;
        internal static bool AirAssist = true;
        internal static bool StreetFight = true;
        internal static bool OfficerDown = true;
        internal static bool PedestrianHit = true;
        internal static bool MutualAidChase = true;
        internal static bool Domestic = true;
        internal static bool StolenMoneyTruck = true;
        internal static bool GunStoreRobbery = true;
        internal static bool RoadRage = true;
        internal static bool RoadRage2 = true;
        internal static bool PetTrapped = true;
        internal static bool PCPOverdose = true;
        internal static bool ShootingChase = true;
        internal static bool DepartmentOperation = true;
        internal static bool EscapedFugitives = true;
        internal static bool Escort = true;
        internal static bool Escort2 = true;
        internal static bool TrafficControl = true;
        internal static bool FlockHit = true;
        internal static bool ShotSpotter = true;
        internal static bool VehicleInCanal = true;
        /// <summary>
        /// A single generator shared by every user of Settings.rnd. Its seed is drawn from
        /// MathHelper.GetRandomInteger with bounds 100 and 100000, so the sequence is not fixed
        /// across sessions.
        /// </summary>
        public static Random rnd = new Random(MathHelper.GetRandomInteger(100, 100000));
        /// <summary>
        /// Each model list starts with one built-in entry, converted implicitly from the string.
        /// LoadSettings empties and refills each list from a comma- or space-separated value, so
        /// after loading a list can hold several models or none.
        /// </summary>
        public static List<Model> CityPoliceVehicle = new List<Model>() { "POLICE" };
        public static List<Model> CountyPoliceVehicle = new List<Model>() { "SHERIFF" };
        public static List<Model> CityPolicePed = new List<Model>() { "s_m_y_cop_01" };
        public static List<Model> CountyPolicePed = new List<Model>() { "s_m_y_sheriff_01" };
        public static List<Model> PoliceImpersonatorVehicle = new List<Model>() { "stanier" };
        public static List<Model> BusDriverPed = new List<Model>() { "ig_trafficwarden" };
        /// <summary>
        /// Default key bindings, replaced by the Keys section of the ini.
        /// </summary>
        internal static Keys EndCall = Keys.End;
        internal static Keys ActionKey = Keys.Y;
        public static readonly string PluginVersion = Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "";

        /// <summary>
        /// Reads SelraNo.ini and overwrites every field above. It runs once, from Initialize, so
        /// edits to the file take effect only after the plugin reloads.
        /// </summary>
        internal static void LoadSettings()
        {
            // Relative path, resolved against the process's current working directory.
            string filename = @"Plugins/LSPDFR/SelraNo.ini";
            InitializationFile ini = new InitializationFile(filename);
            // Called before any read. Every read below supplies its own fallback, so a missing key
            // takes that fallback instead of failing.
            ini.Create();

            // Each key in [Callouts] has the same name as its field; for example,
            // HighSpeedChase=false disables that callout on the next load.
            HighSpeedChase = ini.ReadBoolean("Callouts", "HighSpeedChase", true);
            DisorderlyConduct = ini.ReadBoolean("Callouts", "DisorderlyConduct", true);
            TrafficAccident = ini.ReadBoolean("Callouts", "TrafficAccident", true);
            SuspectWarrant = ini.ReadBoolean("Callouts", "SuspectWarrant", true);
            SuspiciousVehicle = ini.ReadBoolean("Callouts", "SuspiciousVehicle", true);
            UnknownTrouble = ini.ReadBoolean("Callouts", "UnknownTrouble", true);
            Testing = ini.ReadBoolean("Callouts", "Testing", true);
            SilentAlarm = ini.ReadBoolean("Callouts", "SilentAlarm", true);
            TransitAssistance = ini.ReadBoolean("Callouts", "TransitAssistance", true);
            Solicitation = ini.ReadBoolean("Callouts", "Solicitation", true);
            PoliceImpersonator = ini.ReadBoolean("Callouts", "PoliceImpersonator", true);
            SecurityAssistance = ini.ReadBoolean("Callouts", "SecurityAssistance", true);
            Shoplifting = ini.ReadBoolean("Callouts", "Shoplifting", true);
            Shoplifting2 = ini.ReadBoolean("Callouts", "Shoplifting2", true);
            BarFight = ini.ReadBoolean("Callouts", "BarFight", true);
            BackupRequired = ini.ReadBoolean("Callouts", "BackupRequired", true);
            TrailerChase = ini.ReadBoolean("Callouts", "TrailerChase", true);
            Roadkill = ini.ReadBoolean("Callouts", "Roadkill", true);
            StolenBike = ini.ReadBoolean("Callouts", "StolenBike", true);
            VehicleBOLO = ini.ReadBoolean("Callouts", "VehicleBOLO", true);
            DisabledVehicle = ini.ReadBoolean("Callouts", "DisabledVehicle", true);
            ObjectInRoad = ini.ReadBoolean("Callouts", "ObjectInRoad", true);
            AnimalInRoadWay = ini.ReadBoolean("Callouts", "AnimalInRoadWay", true);
            TrafficStopBackup = ini.ReadBoolean("Callouts", "TrafficStopBackup", true);
            ActiveShooter = ini.ReadBoolean("Callouts", "ActiveShooter", true);
            TrafficBreak = ini.ReadBoolean("Callouts", "TrafficBreak", true);
            AbandonedVehicle = ini.ReadBoolean("Callouts", "AbandonedVehicle", true);
            VehicleOnTrainTracks = ini.ReadBoolean("Callouts", "VehicleOnTrainTracks", true);
            VehicleInDitch = ini.ReadBoolean("Callouts", "VehicleInDitch", true);
            FireAssist = ini.ReadBoolean("Callouts", "FireAssist", true);
            TrailerChaseSmall = ini.ReadBoolean("Callouts", "TrailerChaseSmall", true);
            Footchase = ini.ReadBoolean("Callouts", "Footchase", true);
            PersonWithWeapon = ini.ReadBoolean("Callouts", "PersonWithWeapon", true);
            AirAssist = ini.ReadBoolean("Callouts", "AirAssist", true);
            StreetFight = ini.ReadBoolean("Callouts", "StreetFight", true);
            OfficerDown = ini.ReadBoolean("Callouts", "OfficerDown", true);
            PedestrianHit = ini.ReadBoolean("Callouts", "PedestrianHit", true);
            MutualAidChase = ini.ReadBoolean("Callouts", "MutualAidChase", true);
            Domestic = ini.ReadBoolean("Callouts", "Domestic", true);
            StolenMoneyTruck = ini.ReadBoolean("Callouts", "StolenMoneyTruck", true);
            GunStoreRobbery = ini.ReadBoolean("Callouts", "GunStoreRobbery", true);
            RoadRage = ini.ReadBoolean("Callouts", "RoadRage", true);
            RoadRage2 = ini.ReadBoolean("Callouts", "RoadRage2", true);
            PetTrapped = ini.ReadBoolean("Callouts", "PetTrapped", true);
            PCPOverdose = ini.ReadBoolean("Callouts", "PCPOverdose", true);
            ShootingChase = ini.ReadBoolean("Callouts", "ShootingChase", true);
            DepartmentOperation = ini.ReadBoolean("Callouts", "DepartmentOperation", true);
            EscapedFugitives = ini.ReadBoolean("Callouts", "EscapedFugitives", true);
            Escort = ini.ReadBoolean("Callouts", "Escort", true);
            Escort2 = ini.ReadBoolean("Callouts", "Escort2", true);
            TrafficControl = ini.ReadBoolean("Callouts", "TrafficControl", true);
            FlockHit = ini.ReadBoolean("Callouts", "FlockHit", true);
            ShotSpotter = ini.ReadBoolean("Callouts", "ShotSpotter", true);
            VehicleInCanal = ini.ReadBoolean("Callouts", "VehicleInCanal", true);

            // Police Settings
            var city = ini.ReadString("Settings", "CityPoliceVehicle", "police").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The list is cleared and refilled in place rather than replaced, so code holding a
            // reference to the same List sees the new contents, and the field-initializer entry is
            // always dropped. For example, "police, ,police2" splits with empty entries removed
            // into police and police2. Each name is kept only if Model.IsValid is true, so a
            // misspelt name is skipped silently, and an ini listing only invalid names leaves the
            // list empty.
            CityPoliceVehicle.Clear();
            // Duplicates are not removed: "police, police" adds the model twice.
            foreach (string s in city) if (new Model(s).IsValid) CityPoliceVehicle.Add(new Model(s));
            var county = ini.ReadString("Settings", "CountyPoliceVehicle", "sheriff").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            CountyPoliceVehicle.Clear();
            foreach (string s in county) if (new Model(s).IsValid) CountyPoliceVehicle.Add(new Model(s));
            var cityPed = ini.ReadString("Settings", "CityPolicePed", "s_m_y_cop_01").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            CityPolicePed.Clear();
            foreach (string s in cityPed) if (new Model(s).IsValid) CityPolicePed.Add(new Model(s));
            var countyPed = ini.ReadString("Settings", "CountyPolicePed", "s_m_y_sheriff_01").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            CountyPolicePed.Clear();
            foreach (string s in countyPed) if (new Model(s).IsValid) CountyPolicePed.Add(new Model(s));
            // Callouts Settings
            var pi = ini.ReadString("Settings", "PoliceImpersonatorVehicle", "stanier").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Same parse, clear and filter steps as the police lists above.
            PoliceImpersonatorVehicle.Clear();
            foreach (string s in pi) if (new Model(s).IsValid) PoliceImpersonatorVehicle.Add(new Model(s));
            var bd = ini.ReadString("Settings", "BusDriverPed", "ig_trafficwarden").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            BusDriverPed.Clear();
            foreach (string s in bd) if (new Model(s).IsValid) BusDriverPed.Add(new Model(s));

            //KeySettings
            EndCall = ini.ReadEnum("Keys", "EndCall", Keys.End);
            // ReadEnum maps the key's text to a Keys member such as Y or End. When the key is
            // missing, the given default stays in effect.
            ActionKey = ini.ReadEnum("Keys", "ActionKey", Keys.Y);
        }
    }
}

/*
 * Builds a mutual-aid callout: a suspect in a random civilian vehicle and two cops in police cars
 * spawn near the player. Once the player is within 450 units, the cops are released and the
 * suspect becomes an LSPD First Response pursuit, with air support already requested.
 * OnBeforeCalloutDisplayed picks the region nearest the player, which decides only the police
 * models and the scanner line; the spawn point comes from a street near the player.
 * OnCalloutAccepted spawns everything from the preloaded models, and Process moves the state field
 * from EnRoute to OnScene. The fiber then sets Fleeing, and End releases whatever still exists.
 */
using System;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;
using LSPD_First_Response;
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
    [CalloutInfo("MutualAidChase", CalloutProbability.Medium)]
    
    public class MutualAidChase : Callout
    {
        /// <summary>
        /// EnRoute after acceptance, OnScene when the player first comes within 450 units of the
        /// suspect, and Fleeing once the fiber has created the pursuit.
        /// </summary>
        private EMutualAidChaseState state;

        private static Random _random = new Random();
        private static Random __random = new Random();
        private static Random randomLocation = new Random();
        private Ped Cop_01;
        private Ped Cop_02;
        private Ped Person_01;
        private Vehicle Vehicle_01;
        private Vehicle Vehicle_02;
        private Vehicle Vehicle_03;
        private string Vehicle_03_Name;
        /// <summary>
        /// Chosen and loaded in OnBeforeCalloutDisplayed and used in OnCalloutAccepted, so both
        /// cops share one ped model and both police cars share one vehicle model.
        /// </summary>
        private Model CopCarModel;
        private Model CopPedModel;
        private Blip tempBlip_01;
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private Vector3 location;
        
        /// <summary>
        /// This literal equals float.MaxValue, so the first region measured always replaces it.
        /// </summary>
        private float distancePicked = 3.4028234663852886E+38f;
        private int nearestRegion = 0;

        private CustomItem[] possibleLocations_01;
        private CustomItem[] possibleLocations_02;

        /// <summary>
        /// Fills the two location tables with four position and heading pairs each.
        /// </summary>
        public MutualAidChase()
        {
            possibleLocations_01 = new CustomItem[4]
            {
                new CustomItem(new Vector3(-94.8273f, -1628.95f, 31.5141f), 53.629f), 
                new CustomItem(new Vector3(-134.458f, -1594.29f, 34.2443f), 52.0252f), 
                new CustomItem(new Vector3(-977.099f, -1502.26f, 5.58676f), 38.2312f), 
                new CustomItem(new Vector3(-990.676f, -1483.87f, 5.58687f), 154.2f)
            };
            possibleLocations_02 = new CustomItem[4]
            {
                new CustomItem(new Vector3(1583f, 3906.23f, 31.7775f), 21.6808f), new CustomItem(new Vector3(1533.66f, 3910.79f, 31.3731f), 123.068f), 
                new CustomItem(new Vector3(2109.97f, 3903.03f, 31.6583f), 348.174f), new CustomItem(new Vector3(2264.37f, 3937.41f, 31.6662f), 41.1147f)
            };
        }
        
        /// <summary>
        /// Uniform pick from 65 names; sentinel and elegy2 are listed twice, giving each a 2-in-65
        /// chance.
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
                "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2", "euros", 
                "remus", "sultan3", "cheetah2", "stromberg", "adder", "banshee2", 
                "sultanrs", "xa21", "tractor2", "sadler", "glendale", "bison3", "camper",
                "journey", "minivan", "speedo2"
            };
            var index = _random.Next(0, Vehicles.Length);
            var Vehicle = Vehicles[index];
            return Vehicle;
        }
        
        /// <summary>
        /// Returns one of nine ped model names, drawn from __random; Person_01 is created from it.
        /// </summary>
        public static string GetUsablePed()
        {
            string[] Peds = new string[]
            {
                "s_f_y_baywatch_01", "s_m_y_baywatch_01", "a_f_m_beach_01",
                "a_f_y_beach_01", "a_m_m_beach_01", "a_m_m_beach_02", "a_m_y_beach_02", 
                "a_m_y_beach_03", "a_m_y_musclbeac_01"
            };
            var index = __random.Next(0, Peds.Length);
            var Ped = Peds[index];
            return Ped;
        }
        
        /// <summary>
        /// Sixteen entries, mixing firearms with a machete, switchblade, nightstick and stun gun,
        /// each equally likely.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons = new string[]
            {
                "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol",
                "weapon_doubleaction", "weapon_microsmg", "weapon_machete", 
                "weapon_switchblade", "weapon_nightstick", "weapon_stungun", "weapon_pumpshotgun",
                "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle",
                "weapon_mg"
            };
            var index = _random.Next(0, weapons.Length);
            var weapon = weapons[index];
            return weapon;
        }
        
        /// <summary>
        /// Uniform pick over ten melee weapon names from the same _random.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weapons = new string[]
            {
                "weapon_dagger", "weapon_bat", "weapon_bottle",
                "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", 
                "weapon_switchblade", "weapon_nightstick", "weapon_stungun"
            };
            var index = _random.Next(0, weapons.Length);
            var weapon = weapons[index];
            return weapon;
        }
        
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 position = Game.LocalPlayer.Character.Position;

            var regions = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f, -542.968f, 40.1534f)), 
                Tuple.Create("North West San Andreas", new Vector3(226.254f, 2294.77f, 80.2983f))
            };

            // Strict less-than keeps region 0 on a tie. Example: a player at (200, 2000, 0) is
            // about 2556 units from the first anchor and about 307 from the second, so
            // nearestRegion becomes 1.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(position, regions[i].Item2);

                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            // A street point 300 to 900 units from the player; the chosen region does not affect
            // where it lands.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300.00f, 900.00f));
            string region = regions[nearestRegion].Item1;
            Vector3 pos = regions[nearestRegion].Item2;

            // Region 0 draws from the Settings County lists and region 1 from the City lists. Each
            // random entry is cast to uint and used as a model hash. LoadAndWait blocks until the
            // model is ready so the constructors in OnCalloutAccepted can use it. Each branch also
            // plays its own scanner line at SpawnPoint.
            if (nearestRegion == 0)
            {
                // Los Santos
                CopCarModel = new Model((uint)Settings.CountyPoliceVehicle[Settings.rnd.Next(Settings.CountyPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();
                CopPedModel = new Model((uint)Settings.CountyPolicePed[Settings.rnd.Next(Settings.CountyPolicePed.Count)]);
                CopPedModel.LoadAndWait();
                Functions.PlayScannerAudioUsingPosition("INSERT_04 REPORT_SUSPECT_ENTERED_METRO_02 ATTENTION_ALL_UNITS OFFICER_NEEDS_IMMEDIATE_ASSISTANCE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            } 
            else if (nearestRegion == 1)
            {
                // Blaine County
                CopCarModel = new Model((uint)Settings.CityPoliceVehicle[Settings.rnd.Next(Settings.CityPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();
                CopPedModel = new Model((uint)Settings.CityPolicePed[Settings.rnd.Next(Settings.CityPolicePed.Count)]);
                CopPedModel.LoadAndWait();
                Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS OFFICER_NEEDS_IMMEDIATE_ASSISTANCE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            }

            // Shows a 45-unit area blip while the offer is pending and rejects the callout if the
            // player is within 150 units of SpawnPoint.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "Mutual Aid Pursuit";
            CalloutPosition = SpawnPoint;
            return base.OnBeforeCalloutDisplayed();
        }
        
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Mutual Aid Pursuit~w~", "High speed chase entering jurisdiction, neighboring agency requesting assistance.");
            // Cop_01 stands at SpawnPoint, while Cop_02 and the suspect each get their own random
            // point Around(100) from Cop_01, snapped to a street; all three face heading 30.
            Cop_01 = new Ped(CopPedModel, SpawnPoint, 30f);
            Cop_01.IsPersistent = true;
            Cop_01.BlockPermanentEvents = true;
            Cop_02 = new Ped(CopPedModel, World.GetNextPositionOnStreet(Cop_01.Position.Around(100)), 30f);
            Cop_02.IsPersistent = true;
            Cop_02.BlockPermanentEvents = true;
            Person_01 = new Ped(GetUsablePed(), World.GetNextPositionOnStreet(Cop_01.Position.Around(100)), 30f);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            // Each vehicle spawns 5 units to the right of its driver, the police cars at heading
            // 90 and the suspect car at 30. Every driver is then warped into seat -1, the driver's
            // seat.
            Vehicle_01 = new Vehicle(CopCarModel, Cop_01.GetOffsetPositionRight(5f), 90f);
            Vehicle_01.IsPersistent = true;
            Vehicle_02 = new Vehicle(CopCarModel, Cop_02.GetOffsetPositionRight(5f), 90f);
            Vehicle_02.IsPersistent = true;
            Vehicle_03_Name = GetUsableVehicle();
            Vehicle_03 = new Vehicle(Vehicle_03_Name, Person_01.GetOffsetPositionRight(5f), 30f);
            Vehicle_03.IsPersistent = true;
            Cop_01.WarpIntoVehicle(Vehicle_01, -1);
            Cop_02.WarpIntoVehicle(Vehicle_02, -1);
            Person_01.WarpIntoVehicle(Vehicle_03, -1);

            // Exist check
            if (!Cop_01.Exists()) { return false; }
            if (!Cop_02.Exists()) { return false; }
            if (!Person_01.Exists()) { return false; }
            if (!Vehicle_01.Exists()) { return false; }
            if (!Vehicle_02.Exists()) { return false; }
            if (!Vehicle_03.Exists()) { return false; }

            // Reached only after all six existence checks pass, so EnRoute implies every ped and
            // vehicle was spawned.
            state = EMutualAidChaseState.EnRoute;
			
            // A single red blip with a route marks the suspect; the cops get no blips.
            tempBlip_01 = Person_01.AttachBlip();
            tempBlip_01.Color = Color.Red;
            tempBlip_01.IsRouteEnabled = true;

            // Requests an air unit in pursuit mode at the suspect's spawn position before the
            // player has arrived.
            Functions.RequestBackup(Person_01.Position, EBackupResponseType.Pursuit, EBackupUnitType.AirUnit);
            return base.OnCalloutAccepted();
        }
		
        public override void Process()
        {
            base.Process();
            // The 450-unit trigger starts the pursuit while the player is still far off; moving
            // state to OnScene here means StartMutualAidChaseTask_01 runs at most once.
            if (state == EMutualAidChaseState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 450f)
            {
                state = EMutualAidChaseState.OnScene;
                StartMutualAidChaseTask_01();
            }
            // Fleeing is set only inside the fiber, so this check passes only after the fiber has
            // created Pursuit.
            if (state == EMutualAidChaseState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            if (Game.IsKeyDown(Settings.EndCall)) { End(); }
        }
		
        /// <summary>
        /// Calls base.End, then dismisses both cops, the suspect and all three vehicles and deletes
        /// the blip, skipping any field that is null or no longer exists; the fiber may already
        /// have dismissed the cops.
        /// </summary>
        public override void End()
        {
            base.End();
            if (Cop_01 != null && Cop_01.Exists()) { Cop_01.Dismiss(); }
            if (Cop_02 != null && Cop_02.Exists()) { Cop_02.Dismiss(); }
            if (Person_01 != null && Person_01.Exists()) { Person_01.Dismiss(); }
            if (Vehicle_01 != null && Vehicle_01.Exists())  { Vehicle_01.Dismiss();  }
            if (Vehicle_02 != null && Vehicle_02.Exists())  { Vehicle_02.Dismiss();  }
            if (Vehicle_03 != null && Vehicle_03.Exists())  { Vehicle_03.Dismiss();  }
            if (tempBlip_01 != null && tempBlip_01.Exists()) { tempBlip_01.Delete(); }
            Game.DisplayHelp("Callout ended.");
        }
        
        /// <summary>
        /// On a new GameFiber the route is switched off, the blip deleted and both cops dismissed
        /// so the game takes them back. State then becomes Fleeing, and a pursuit holding only
        /// Person_01 is created and made active for the player.
        /// </summary>
        public void StartMutualAidChaseTask_01()
        {
            GameFiber.StartNew(delegate 
            {
                tempBlip_01.IsRouteEnabled = false;
                if (tempBlip_01 != null && tempBlip_01.Exists()) { tempBlip_01.Delete(); }
                Cop_01.Dismiss();
                Cop_02.Dismiss();
                state = EMutualAidChaseState.Fleeing;
                Pursuit = Functions.CreatePursuit();
                Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                Functions.AddPedToPursuit(Pursuit, Person_01);
            });
        }
        
        /// <summary>
        /// Pairs a position with the float stored beside it in the constructor's location tables.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            public float value;

            public CustomItem(Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }
    }
}

/*
 * Runs an officer-down callout: before it is shown, it picks the nearer of two regions to choose
 * city or county police models and a street spawn point; on acceptance it spawns a police car, an
 * officer and a suspect. Each tick, Process watches the player's distance and, inside 180 meters,
 * starts a fiber that kills the officer and picks one of several suspect behaviours at random. The
 * state field ties these steps together: OnCalloutAccepted sets EnRoute, Process moves it to
 * OnScene, and the fiber sets Investigating. OnBeforeCalloutDisplayed must run first, because
 * OnCalloutAccepted spawns with the models it loads.
 */
using System;
using Rage;
using System.Drawing;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;

namespace SelraNo.Callouts
{
    [CalloutInfo("OfficerDown", CalloutProbability.VeryLow)]

    public class OfficerDown : Callout
    {
        private static Random _random = new Random();
        private static Random __random = new Random();
        private static Random randomLocation = new Random();

        public static string GetUsablePed()
        {
            // Add / remove pedestrians to this array
            var pedestrianArray = new[] { "s_f_y_baywatch_01", "s_m_y_baywatch_01", "a_f_m_beach_01", "a_f_y_beach_01", "a_m_m_beach_01", "a_m_m_beach_02", "a_m_y_beach_02", "a_m_y_beach_03", "a_m_y_musclbeac_01" };

            // Next's upper bound is exclusive, so with nine models the index runs from 0 to 8.
            var index = __random.Next(0, pedestrianArray.Length);
            string pedestrianString = pedestrianArray[index];
            return pedestrianString;
        }

        public static string GetRandomWeapon()
        {
            // Add / remove weapons to this array
            // A list of all the weapons can be found here: https://wiki.gtanet.work/index.php?title=Weapons
            var weapons = new[] { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };

            // Thirteen weapons give indices 0 to 12; this generator is shared with
            // GetRandomMeleeWeapon.
            var index = _random.Next(0, weapons.Length);
            string weaponString = weapons[index];
            return weaponString;
        }

        public static string GetRandomMeleeWeapon()
        {
            // Add / remove weapons to this array
            // A list of all the weapons can be found here: https://wiki.gtanet.work/index.php?title=Weapons
            var meleeweapons = new[] { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };

            var index = _random.Next(0, meleeweapons.Length);
            string meleeWeaponString = meleeweapons[index];
            return meleeWeaponString;
        }

        private EOfficerDownState state;
        private Ped Person_01;
        private Ped Person_02;
        private Vehicle Vehicle_01;
        private LHandle Pursuit;

        private Vector3 SpawnPoint;
        private Vector3 location;

        private Blip tempBlip_01;

        /// <summary>
        /// Starting at float.MaxValue lets the first location always win the first comparison in
        /// OnBeforeCalloutDisplayed.
        /// </summary>
        private float distancePicked = float.MaxValue;
        private int nearestRegion = 0;

        private CustomItem[] possibleLocations_01 = new CustomItem[] {
            new CustomItem(new Vector3(-94.8273f, -1628.95f, 31.5141f), 53.629f),
            new CustomItem(new Vector3(-134.458f, -1594.29f, 34.2443f), 52.0252f),
            new CustomItem(new Vector3(-977.099f, -1502.26f, 5.58676f), 38.2312f),
            new CustomItem(new Vector3(-990.676f, -1483.87f, 5.58687f), 154.2f)
        };

        private CustomItem[] possibleLocations_02 = new CustomItem[] {
            new CustomItem(new Vector3(1583f, 3906.23f, 31.7775f), 21.6808f),
            new CustomItem(new Vector3(1533.66f, 3910.79f, 31.3731f), 123.068f),
            new CustomItem(new Vector3(2109.97f, 3903.03f, 31.6583f), 348.174f),
            new CustomItem(new Vector3(2264.37f, 3937.41f, 31.6662f), 41.1147f)
        };

        private Model CopCarModel;
        private Model CopPedModel;

        /// <summary>
        /// Pairs a world position with a float value.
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

        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 playerPos = Game.LocalPlayer.Character.Position;

            // Each region has a name and an anchor point; the player is matched to the nearer
            // anchor.
            var locations = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f, -542.968f, 40.1534f)),
                Tuple.Create("North West San Andreas", new Vector3(226.254f, 2294.77f, 80.2983f))
            };

            // A strict less-than keeps the earlier index on a tie. For a player at the origin, the
            // distances are about 547 to the first anchor and about 2307 to the second, so region
            // 0 is chosen.
            for (int i = 0; i < locations.Length; i++)
            {
                float distance = Vector3.Distance(playerPos, locations[i].Item2);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            string message = locations[nearestRegion].Item1;
            Vector3 selectedLocation = locations[nearestRegion].Item2;

            // Region 0 uses the city lists and region 1 the county lists; with only two locations,
            // one branch always runs.
            if (nearestRegion == 0)
            {
                // Each list entry is cast to uint and used as a model hash, picked by a random
                // index from 0 to Count - 1, so the list must not be empty. LoadAndWait blocks
                // until the model is loaded, so it can be spawned at once later.
                CopCarModel = new Model((uint)Settings.CityPoliceVehicle[Settings.rnd.Next(Settings.CityPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();
                CopPedModel = new Model((uint)Settings.CityPolicePed[Settings.rnd.Next(Settings.CityPolicePed.Count)]);
                CopPedModel.LoadAndWait();
            }
            else if (nearestRegion == 1)
            {
                CopCarModel = new Model((uint)Settings.CountyPoliceVehicle[Settings.rnd.Next(Settings.CountyPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();
                CopPedModel = new Model((uint)Settings.CountyPolicePed[Settings.rnd.Next(Settings.CountyPolicePed.Count)]);
                CopPedModel.LoadAndWait();
            }


            // Around(300f, 900f) picks a point 300 to 900 units from the player, which is then
            // moved to a position on the nearest street.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));


            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // Keeps the callout from being offered when the player is already within 150 units of
            // the spawn point.
            this.AddMinimumDistanceCheck(150f, SpawnPoint);


                
                CalloutMessage = "Officer Down";
                CalloutPosition = SpawnPoint;

                Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS OFFICER_NEEDS_IMMEDIATE_ASSISTANCE OFFICER HAS_BEEN_FATALLY_SHOT IN_OR_ON_POSITION RESPOND_CODE3 OUTRO_03", SpawnPoint);

                return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            // Tells the player about the call as soon as it is accepted, before anything is
            // spawned.
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", $"Dispatch", "~y~Officer Down~w~", "All units respond code 3, officer down.");

            //Create vehicle #1
            Vehicle_01 = new Vehicle(CopCarModel, SpawnPoint);
            // Persistence stops the game from removing the car while the callout runs; the peds
            // below are kept the same way.
            Vehicle_01.IsPersistent = true;

            // Create person for vehicle #1
            Person_01 = new Ped(CopPedModel, Vehicle_01.GetOffsetPositionFront(5f), 20f);
            Person_01.IsPersistent = true;
            // Blocking permanent events keeps both peds from reacting to the world on their own
            // before the scene task gives them orders.
            Person_01.BlockPermanentEvents = true;

            // Create suspect
            Person_02 = new Ped(GetUsablePed(), Person_01.GetOffsetPositionFront(8f), 20f);
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;


            // Check if things exist (vehicles and people)
            if (!Person_01.Exists()) return false;
            if (!Person_02.Exists()) return false;
            if (!Vehicle_01.Exists()) return false;

            // Process only looks for the player's arrival while the state is EnRoute.
            state = EOfficerDownState.EnRoute;

            // Create the blip
            tempBlip_01 = Person_01.AttachBlip();
            tempBlip_01.Color = Color.LightBlue;
            // Enable the route for the blip so we go there
            tempBlip_01.IsRouteEnabled = true;

            // The air unit is sent at acceptance; two local units follow once the player reaches
            // the scene.
            Functions.RequestBackup(Person_01.Position, EBackupResponseType.Code3, EBackupUnitType.AirUnit);

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // Check if callout is 180 meters away from the waiting cop
            if (state == EOfficerDownState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 180f)
            {
                // The state changes before the task starts, so on later ticks this check fails and
                // the scene task is started only once.
                state = EOfficerDownState.OnScene;

                StartOfficerDownTask_01();
            }

            // Ends the callout once a pursuit that was started is no longer running.
            if (state == EOfficerDownState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // Check for if the player wants to end the callout
            if (Game.IsKeyDown(Settings.EndCall))
                End();
        }

        public override void End()
        {
            // The base callout is ended first, then the spawned entities are released.
            base.End();

            // Dismiss hands the peds and the car back to the game instead of deleting them, so
            // they stay in place while the player is nearby.
            if (Person_01.Exists()) { Person_01.Dismiss(); }
            if (Person_02.Exists()) { Person_02.Dismiss(); }
            if (Vehicle_01.Exists()) { Vehicle_01.Dismiss(); }
            // The blip is deleted, not dismissed, so the map marker goes away right away.
            if (tempBlip_01.Exists()) { tempBlip_01.Delete(); }

            Game.DisplayHelp("Callout ended.");
        }

        public void StartOfficerDownTask_01()
        {
            // The scene setup runs in its own game fiber, separate from the Process tick that
            // starts it.
            GameFiber.StartNew(delegate
            {
                Game.DisplayHelp("Render aid to the downed officer and search for the suspect.");
                Functions.RequestBackup(Person_01.Position, EBackupResponseType.Code3, EBackupUnitType.LocalUnit);
                Functions.RequestBackup(Person_01.Position, EBackupResponseType.Code3, EBackupUnitType.LocalUnit);

                // Investigating moves the state out of EnRoute and OnScene, so no branch in
                // Process fires again until the callout ends.
                state = EOfficerDownState.Investigating;
                // Setting health to zero kills the waiting officer as the player arrives.
                Person_01.Health = 0;
                // The route is turned off because the player is already close, but the blip stays
                // on the officer.
                tempBlip_01.IsRouteEnabled = false;

                // Next(1, 7) gives a whole number from 1 to 6.
                int random = new Random().Next(1, 7);
                if (random == 1)
                {
                    // Random gun
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // The suspect attacks the player with a random firearm that has 500 rounds and
                    // is equipped at once.
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (random == 2)
                {
                    // Random melee weapon
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    // Same attack, but with a melee weapon from the separate melee list.
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (random == 3)
                {
                    // just barenuckles
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (random == 4)
                {
                    // They have a gun but they choose to flee
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // The suspect is armed but runs from the player instead of fighting.
                    Person_02.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                }
                else if (random == 5)
                {
                    // Have them wander away on foot
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // The suspect is armed and wanders off with no target, leaving the player to
                    // find them.
                    Person_02.Tasks.Wander();
                }
                else if (random == 6)
                {
                    // They have a gun but are found dead
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // The suspect is given a gun and then killed, so the player finds an armed
                    // body.
                    Person_02.Health = 0;
                }
                else
                {
                    state = EOfficerDownState.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
            });
        }
    }
}

/*
 * Runs an LSPDFR callout in which the player backs up an officer at a traffic stop.
 * OnBeforeCalloutDisplayed finds the region anchor nearest the player. It then picks a stored
 * roadside spot and heading from that region's list and loads a city or county officer model and
 * car model. OnCalloutAccepted spawns the patrol car, a random civilian car ahead of it and a
 * driver in each, and routes the player to the officer. Process moves through the
 * ETrafficStopBackupState values: within 20 units it starts a game fiber that walks the officer to
 * the suspect and rolls one of nine outcomes. The callout ends when a pursuit stops, when an
 * outcome calls End, or when the end key is pressed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Microsoft.CSharp.RuntimeBinder;
using Rage;
using Rage.Native;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPDFR as the callout named TrafficStopBackup; the attribute's
    /// second argument is passed through as given.
    /// </summary>
    [CalloutInfo("TrafficStopBackup", (CalloutProbability)1)]
    public class TrafficStopBackup : Callout
    {
        #region Variables
        /// <summary>
        /// Stage of the callout that Process polls each tick: EnRoute after acceptance, OnScene
        /// once the player arrives, then Investigating or Fleeing as set by the fiber outcome. Only
        /// Fleeing ends the callout by itself, through the pursuit check.
        /// </summary>
        private ETrafficStopBackupState state;
        /// <summary>
        /// The officer at the stop: spawned from CopPedModel and seated in Vehicle_01, then driven
        /// by the fiber in StartTrafficStopBackupRequest_01.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// The stopped driver, seated in Vehicle_02; depending on the roll, this ped fights, flees
        /// in a pursuit, collapses or just waits.
        /// </summary>
        private Ped Person_02;
        /// <summary>
        /// Patrol car spawned at SpawnPoint from CopCarModel; also the reference point for where
        /// the officer walks back to in the calm outcomes.
        /// </summary>
        private Vehicle Vehicle_01;
        /// <summary>
        /// Stopped civilian car, spawned 8 units in front of Vehicle_01 with the same heading,
        /// using a model from GetUsableVehicle.
        /// </summary>
        private Vehicle Vehicle_02;
        /// <summary>
        /// LSPDFR pursuit handle; it is assigned only in outcome 2, and Process reads it only while
        /// state is Fleeing, which is set in that same outcome.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// Scene position, copied from location once a region entry is chosen; used for the area
        /// blip, distance check, dispatch audio and the patrol car spawn.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// Light blue blip on the officer, with a GPS route that is switched off once the player
        /// reaches the scene.
        /// </summary>
        private Blip tempBlip_01;
        /// <summary>
        /// Yellow blip on the suspect without a route; it is deleted when the pursuit outcome
        /// starts, so the pursuit's own handling is left in charge.
        /// </summary>
        private Blip tempBlip_02;
        /// <summary>
        /// Position of the chosen CustomItem; nothing else is written here, so SpawnPoint always
        /// holds the same value.
        /// </summary>
        private Vector3 location;
        /// <summary>
        /// Point 1.5 units to the left of the suspect car, computed once at spawn; the officer
        /// walks here to stand at the suspect's door.
        /// </summary>
        private Vector3 suspectDoorWindow;
        /// <summary>
        /// Heading in degrees from the chosen CustomItem, shared by both vehicles so the suspect
        /// car lines up ahead of the patrol car, and passed to the officer's walk tasks.
        /// </summary>
        private float vehicleHeading;
        /// <summary>
        /// Patrol car model, loaded during OnBeforeCalloutDisplayed so OnCalloutAccepted can spawn
        /// it without waiting.
        /// </summary>
        private Model CopCarModel;
        /// <summary>
        /// Officer ped model, loaded early for the same reason as CopCarModel.
        /// </summary>
        private Model CopPedModel;
        /// <summary>
        /// Smallest region distance found so far; it starts at float.MaxValue so the first region
        /// checked always replaces it.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the regions array from OnBeforeCalloutDisplayed; 0 and 1 use the city police
        /// lists, 2 and 3 the county lists.
        /// </summary>
        private int nearestRegion = 0;
        /// <summary>
        /// Shared generator behind the three static random picks below, so repeated calls in one
        /// session draw from a single sequence.
        /// </summary>
        private static Random _random = new Random();
        private static Random randomLocation = new Random();

        /// <summary>
        /// Returns a civilian vehicle model name for the stopped car, drawn uniformly from the
        /// inline list; names listed twice, such as "sentinel" and "elegy2", are twice as likely to
        /// come up as the others.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] vehicleModels = {
            "prairie", "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble", "elegy2",
            "double", "faggio", "bati2", "bagger", "sanchez", "blade", "chino", "dominator",
            "dominator3", "faction", "sentinel", "sabregt", "stalion", "rancherxl", "baller2",
            "granger", "gresley", "mesa", "seminole2", "seminole", "emperor2", "primo", "stanier",
            "rentalbus", "tourbus", "trash", "banshee", "alpha", "blista2", "blista3", "buffalo3",
            "comet5", "elegy2", "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi",
            "futo2", "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder", "banshee2",
            "sultanrs", "xa21", "tractor2", "sadler", "glendale", "bison3", "camper", "journey",
            "minivan", "speedo2"
        };

            // Random.Next has an exclusive upper bound, so randomIndex runs from 0 to Length - 1
            // and always indexes a valid entry.
            int randomIndex = _random.Next(0, vehicleModels.Length);
            string selectedVehicle = vehicleModels[randomIndex];

            return selectedVehicle;
        }

        /// <summary>
        /// Returns a melee weapon name, used only in outcome 3 where the suspect fights the officer
        /// hand to hand.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weaponModels = {
          "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer",
          "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun"
        };

            // Uniform pick among the ten names, upper bound exclusive as in GetUsableVehicle.
            int randomIndex = _random.Next(0, weaponModels.Length);
            string selectedWeapon = weaponModels[randomIndex];

            return selectedWeapon;
        }
        /// <summary>
        /// Returns a firearm name (the stun gun is also listed) for the outcomes where the suspect
        /// turns on the player, 1 and 4.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weaponModels = {
                "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol",
                "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun",
                "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle",
                "weapon_mg"
            };

            // Each of the thirteen names has a one in thirteen chance.
            int randomIndex = _random.Next(0, weaponModels.Length);
            string selectedWeapon = weaponModels[randomIndex];

            return selectedWeapon;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Chooses the scene before the player sees the offer: the nearest of four region anchors
        /// picks the location list and the city or county police models, then the area blip,
        /// distance rule, message and dispatch audio are set from that spot.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {

            // Only the player's position at offer time counts; once the spot is chosen, later
            // movement does not change it.
            Vector3 playerPosition = Game.LocalPlayer.Character.Position;

            // Each tuple pairs a region label with an anchor point; the array index must match the
            // branches below, which pick possibleLocations_01 to _04 in that order.
            var regions = new[]
        {
          Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25.0f)),
          Tuple.Create("North West Los Santos", new Vector3(-1075.36f, 264.51f, 63.62f)),
          Tuple.Create("East San Andreas", new Vector3(2274.27f, 3004.57f, 45.53f)),
          Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f))
        };

            // Linear nearest-point search; because the test is strict less-than, a tie keeps the
            // earlier region. Example: a player at (500, -1800, 25) is about 60 units from the
            // first anchor and far from the others, so nearestRegion becomes 0.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(playerPosition, regions[i].Item2);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            // These two locals are read here but nothing below uses them; the region choice is
            // carried only by nearestRegion.
            string nearestRegionName = regions[nearestRegion].Item1;
            Vector3 nearestRegionCoords = regions[nearestRegion].Item2;
            // The four branches differ only in which location array they draw from and whether the
            // City or County police lists are used; regions 0 and 1 get city units, 2 and 3 county
            // units.
            if (nearestRegion == 0)
            {
                // Picks one stored spot uniformly; Next(Length) returns 0 to Length - 1, so the
                // array must not be empty.
                CustomItem selectedItem = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = selectedItem.position;

                // The settings list holds numeric model values cast to uint for the Model
                // constructor; rnd.Next(Count) returns 0 when Count is 0, and indexing an empty
                // list would throw, so each list needs at least one entry.
                this.CopCarModel = new Model((uint)Settings.CityPoliceVehicle[Settings.rnd.Next(Settings.CityPoliceVehicle.Count)]);
                // LoadAndWait blocks until the model is streamed in, so the later spawn in
                // OnCalloutAccepted does not have to wait for it.
                this.CopCarModel.LoadAndWait();

                this.CopPedModel = new Model((uint)Settings.CityPolicePed[Settings.rnd.Next(Settings.CityPolicePed.Count)]);
                this.CopPedModel.LoadAndWait();

                // The stored float is the road heading for this spot, used for both vehicles so
                // they face along the lane.
                vehicleHeading = selectedItem.value;
            }
            else if (nearestRegion == 1)
            {
                // Same selection as region 0, drawn from the North West Los Santos list.
                CustomItem selectedItem = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = selectedItem.position;

                this.CopCarModel = new Model((uint)Settings.CityPoliceVehicle[Settings.rnd.Next(Settings.CityPoliceVehicle.Count)]);
                this.CopCarModel.LoadAndWait();

                this.CopPedModel = new Model((uint)Settings.CityPolicePed[Settings.rnd.Next(Settings.CityPolicePed.Count)]);
                this.CopPedModel.LoadAndWait();

                vehicleHeading = selectedItem.value;

            }
            else if (nearestRegion == 2)
            {
                // County region: spot from possibleLocations_03, with officer and car from the
                // County lists.
                CustomItem selectedItem = possibleLocations_03[new Random().Next(possibleLocations_03.Length)];
                location = selectedItem.position;

                this.CopCarModel = new Model((uint)Settings.CountyPoliceVehicle[Settings.rnd.Next(Settings.CountyPoliceVehicle.Count)]);
                this.CopCarModel.LoadAndWait();

                this.CopPedModel = new Model((uint)Settings.CountyPolicePed[Settings.rnd.Next(Settings.CountyPolicePed.Count)]);
                this.CopPedModel.LoadAndWait();

                vehicleHeading = selectedItem.value;

            }
            else if (nearestRegion == 3)
            {
                // Second county region, drawn from possibleLocations_04.
                CustomItem selectedItem = possibleLocations_04[new Random().Next(possibleLocations_04.Length)];
                location = selectedItem.position;

                this.CopCarModel = new Model((uint)Settings.CountyPoliceVehicle[Settings.rnd.Next(Settings.CountyPoliceVehicle.Count)]);
                this.CopCarModel.LoadAndWait();

                this.CopPedModel = new Model((uint)Settings.CountyPolicePed[Settings.rnd.Next(Settings.CountyPolicePed.Count)]);
                this.CopPedModel.LoadAndWait();
                vehicleHeading = selectedItem.value;
            }

            // If none of the branches ran, location would keep its default zero vector;
            // nearestRegion starts at 0 and the loop only assigns 0 to 3, so one branch always
            // runs.
            SpawnPoint = location;
            // Shows a 45 unit area circle around the scene while the offer is pending, rather than
            // an exact marker.
            this.ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // Registers a 150 unit minimum distance check against the scene with LSPDFR.
            this.AddMinimumDistanceCheck(150f, SpawnPoint);
            this.CalloutMessage = "Traffic Stop Backup";
            this.CalloutPosition = SpawnPoint;
            // Dispatch scanner line played positionally at the scene.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT A_01 OFFICER_REQUESTING_BACKUP IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            // The base result decides whether the offer is shown, so all setup above has to be
            // done before it returns.
            return base.OnBeforeCalloutDisplayed();
        }
        /// <summary>
        /// On acceptance, spawns the stop (patrol car, suspect car ahead, a driver in each), checks
        /// that all four entities exist, sets state to EnRoute and adds the blips. The order
        /// matters: Vehicle_02 and suspectDoorWindow are placed relative to Vehicle_01, and the
        /// blips need live peds.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            // The first two arguments select the notification icon texture; the rest are the
            // title, subtitle and body text.
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Traffic Stop Backup~w~", "Respond ~y~code 2~w~ to officer requesting assistance with traffic stop.");
            // IsPersistent keeps the car from being cleaned up by the game while the player drives
            // to the scene; End later dismisses it.
            this.Vehicle_01 = new Vehicle(CopCarModel, SpawnPoint, vehicleHeading)
            {
                IsPersistent = true,
            };
            // GetOffsetPositionFront(8) places the suspect car 8 units ahead along the patrol
            // car's facing, so with the shared heading the two form a stop with the officer
            // behind.
            this.Vehicle_02 = new Vehicle(new Model(GetUsableVehicle()), this.Vehicle_01.GetOffsetPositionFront(8), vehicleHeading)
            {
                IsPersistent = true,
            };
            // A negative right offset is a point to the left; this fixes where the officer will
            // stand, worked out once while the suspect car is still parked.
            suspectDoorWindow = this.Vehicle_02.GetOffsetPositionRight(-1.5f);
            // The spawn point beside the patrol car only matters briefly, since the ped is warped
            // into the seat next; BlockPermanentEvents keeps the ped from reacting on its own so
            // only the tasks given later steer it.
            this.Person_01 = new Ped(CopPedModel, this.Vehicle_01.GetOffsetPositionRight(-1.5f), 0)
            {
                IsPersistent = true,
                BlockPermanentEvents = true
            };
            // Seat -1 is the driver's seat, so the officer begins inside the patrol car and has to
            // step out when the player arrives.
            this.Person_01.WarpIntoVehicle(Vehicle_01, -1);

            // The suspect uses the Ped constructor that takes only a position, offset from the
            // officer, and is warped into the suspect car's driver seat right after, so the spawn
            // point only needs to be nearby.
            this.Person_02 = new Ped(this.Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0.0f)))
            {
                IsPersistent = true,
                BlockPermanentEvents = true
            };
            this.Person_02.WarpIntoVehicle(Vehicle_02, -1);
            // Randomises the officer's clothing components through the native call; the second
            // argument is passed as false.
            NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(this.Person_01, false);
            NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(this.Person_01, false);
            // Any spawn that did not produce a live entity makes acceptance return false before
            // the state, blips or base call are set.
            if (!this.Person_01.Exists()) return false;
            if (!this.Person_02.Exists()) return false;
            if (!this.Vehicle_01.Exists()) return false;
            if (!this.Vehicle_02.Exists()) return false;
            // EnRoute is what Process checks to detect the player's arrival, so it is set only
            // after every entity is confirmed to exist.
            state = ETrafficStopBackupState.EnRoute;
            // Blips follow the peds, not the cars, so they stay correct if the peds move.
            this.tempBlip_01 = this.Person_01.AttachBlip();
            this.tempBlip_01.Color = Color.LightBlue;
            this.tempBlip_01.IsRouteEnabled = true;
            this.tempBlip_02 = this.Person_02.AttachBlip();
            this.tempBlip_02.Color = Color.Yellow;
            this.tempBlip_02.IsRouteEnabled = false;
            return base.OnCalloutAccepted();
        }
        #endregion

        #region Process
        /// <summary>
        /// Polled every tick by LSPDFR after acceptance; it starts the scene once, ends the callout
        /// when a pursuit stops, and honours the end key.
        /// </summary>
        public override void Process()
        {
            // Base processing runs first, before any state checks.
            base.Process();
            // Switching to OnScene before starting the fiber means this branch fires only once, so
            // the scene script cannot be started twice. Example: at 21 units nothing happens; at
            // 20 the fiber starts.
            if (state == ETrafficStopBackupState.EnRoute && Game.LocalPlayer.Character.DistanceTo(this.Person_01) <= 20)
            {
                state = ETrafficStopBackupState.OnScene;
                StartTrafficStopBackupRequest_01();
            }
            // Only outcome 2 sets Fleeing and creates Pursuit, so this check never reads an unset
            // handle.
            if (state == ETrafficStopBackupState.Fleeing && Functions.IsPursuitStillRunning(this.Pursuit) == false)
            {
                End();
            }
            // Lets the player end the callout at any stage; in the Investigating outcomes this key
            // is the only way it ends.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }
        /// <summary>
        /// Tears the callout down: base.End first, then each ped and vehicle is dismissed and each
        /// blip deleted. Every handle is checked with Exists first, because peds may be dead, blip
        /// 2 may already be gone after a pursuit, and End can be reached from Process as well as
        /// from outcome 5.
        /// </summary>
        public override void End()
        {
            base.End();
            if (this.Person_01.Exists())
            {
                // Dismiss hands the entity back to the game to clean up, rather than deleting it
                // in front of the player.
                Person_01.Dismiss();
            }
            if (this.Person_02.Exists())
            {
                Person_02.Dismiss();
            }
            if (this.Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }
            if (this.Vehicle_02.Exists())
            {
                Vehicle_02.Dismiss();
            }
            // tempBlip_02 is deleted when a pursuit starts, so this check covers the case where it
            // is already gone.
            if (this.tempBlip_01.Exists())
            {
                this.tempBlip_01.Delete();
            }
            if (this.tempBlip_02.Exists())
            {
                this.tempBlip_02.Delete();
            }
            Game.DisplayHelp("Callout ended.");
        }
        #endregion
        /// <summary>
        /// Runs the on-scene script on its own GameFiber so that WaitForCompletion and Sleep pause
        /// only this script and not Process. The officer walks to the suspect's door, waits 12
        /// seconds, then a roll from 1 to 9 picks one of nine outcomes, each with a one in nine
        /// chance.
        /// </summary>
        public void StartTrafficStopBackupRequest_01()
        {
            GameFiber.StartNew(delegate
            {
                // The player is already there, so the route to the officer is switched off.
                this.tempBlip_01.IsRouteEnabled = false;
                this.Vehicle_01.IsSirenOn = true;
                // Siren on but silent, so the patrol car shows its lights without sound during the
                // stop.
                this.Vehicle_01.IsSirenSilent = true;
                // Each WaitForCompletion holds the fiber until that task finishes, so the officer
                // leaves the car, then walks, then turns, in that order.
                this.Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();
                // Walks slowly to the point beside the suspect's door computed at spawn; the last
                // argument, -1, is the timeout, so the wait lasts as long as the walk does.
                this.Person_01.Tasks.FollowNavigationMeshToPosition(suspectDoorWindow, vehicleHeading, 0.3f, 2, -1).WaitForCompletion();
                this.Person_01.Face(this.Person_02);
                // Twelve seconds of the officer talking at the window before the outcome is
                // rolled.
                GameFiber.Sleep(12000);
                // Next(1, 10) excludes 10, so num is 1 to 9; 1 to 8 have their own branches and 9
                // falls to the final else.
                int num = new Random().Next(1, 10);
                // Outcome 1: the officer is killed, and the suspect gets out armed with a random
                // firearm and attacks the player.
                if (num == 1)
                {
                    state = ETrafficStopBackupState.Investigating;
                    // Setting Health to 0 kills the officer outright.
                    this.Person_01.Health = 0;
                    // The suspect must be out of the car before the weapon is given and the fight
                    // task starts, hence the wait.
                    this.Person_02.Tasks.LeaveVehicle(Vehicle_02, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // 500 rounds, with the last argument true so the weapon is equipped at once
                    // for the fight.
                    this.Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    this.Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (num == 2)
                {
                    this.Person_01.Health = 0;
                    // Fleeing makes Process end the callout once IsPursuitStillRunning reports
                    // false.
                    this.state = ETrafficStopBackupState.Fleeing;
                    // The suspect's yellow blip is removed before the pursuit starts.
                    if (this.tempBlip_02.Exists())
                    {
                        this.tempBlip_02.Delete();
                    }
                    // Create the pursuit, make it active for the player, then add the suspect to
                    // it.
                    this.Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(this.Pursuit, this.Person_02);
                }
                else if (num == 3)
                {
                    this.state = ETrafficStopBackupState.Investigating;
                    this.Person_02.Tasks.LeaveVehicle(Vehicle_02, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // The officer's fight task starts while the suspect is still being armed; each
                    // side is given the other as target.
                    this.Person_01.Tasks.FightAgainst(Person_02);
                    this.Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    this.Person_02.Tasks.FightAgainst(Person_01);
                }
                else if (num == 4)
                {
                    this.state = ETrafficStopBackupState.Investigating;
                    // The flee task is given before the suspect's exit wait, so the officer is
                    // already moving while the suspect climbs out.
                    this.Person_01.Tasks.ReactAndFlee(Person_02);
                    this.Person_02.Tasks.LeaveVehicle(Vehicle_02, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    this.Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    this.Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (num == 5)
                {
                    this.state = ETrafficStopBackupState.Investigating;
                    // Same walk call as before, with speed 1.0 and 100.0 as the fourth argument;
                    // it is awaited so the subtitle appears only after the officer is back.
                    this.Person_01.Tasks.FollowNavigationMeshToPosition(this.Vehicle_01.GetOffsetPositionRight(-1.5f), vehicleHeading, 1.0f, 100.0f, -1).WaitForCompletion();
                    Game.DisplaySubtitle("~b~Officer: ~w~We're code 4, thanks for coming.", 6000);
                    // Ends the callout from inside the fiber, right after the subtitle is shown.
                    End();
                }
                else if (num == 6)
                {
                    this.state = ETrafficStopBackupState.Investigating;
                    this.Person_02.Health = 0;
                    Game.DisplaySubtitle("~b~Officer: ~w~Looks like they are having a medical emergency, call an RA!", 8000);
                }
                else if (num == 7)
                {
                    this.state = ETrafficStopBackupState.Investigating;
                    this.Person_02.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    this.Person_02.Tasks.FightAgainst(Person_01, -1);
                }
                else if (num == 8)
                {
                    this.state = ETrafficStopBackupState.Investigating;
                    this.Person_02.Inventory.GiveNewWeapon("weapon_microsmg", 500, true);
                    this.Person_02.Tasks.FightAgainst(Person_01, -1);
                }
                else
                {
                    this.state = ETrafficStopBackupState.Investigating;
                    // A positive offset of 1.5 is the right side of the patrol car, unlike outcome
                    // 5, which uses the left.
                    this.Person_01.Tasks.FollowNavigationMeshToPosition(this.Vehicle_01.GetOffsetPositionRight(1.5f), vehicleHeading, 1.0f, 100.0f, -1).WaitForCompletion();
                    this.Person_01.Face(Game.LocalPlayer.Character);
                    // Next(1, 8) gives 1 to 7; values 1 to 6 have their own lines and 7 falls to
                    // the final else.
                    int num2 = new Random().Next(1, 8);
                    if (num2 == 1)
                    {
                        Game.DisplaySubtitle("~b~Officer: ~w~Please give the subject a ticket and send them on their way.", 8000);
                    }
                    else if (num2 == 2)
                    {
                        Game.DisplaySubtitle("~b~Officer: ~w~Lets pull them out and search the car, I smell something fishy.", 8000);
                    }
                    else if (num2 == 3)
                    {
                        Game.DisplaySubtitle("~b~Officer: ~w~Please go let them off with a warning.", 8000);
                    }
                    else if (num2 == 4)
                    {
                        Game.DisplaySubtitle("~b~Officer: ~w~Go get their license and run them in the computer.", 8000);
                    }
                    else if (num2 == 5)
                    {
                        // The two-part instruction sleeps 8 seconds, matching the first subtitle's
                        // 8000 ms, so the second line comes after the first has finished.
                        Game.DisplaySubtitle("~b~Officer: ~w~Pull them out and get a tow truck here, we're towing the car.", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~Run their record and if they are good, release them on foot.", 8000);
                    }
                    else if (num2 == 6)
                    {
                        Game.DisplaySubtitle("~b~Officer: ~w~I think they might be impaired, go run some field tests on them.", 8000);
                    }
                    else
                    {
                        // After giving the stop to the player, the officer waits two seconds and
                        // then turns back to face the suspect.
                        Game.DisplaySubtitle("~b~Officer: ~w~Do me a favor and take over the stop, I will provide cover.", 8000);
                        GameFiber.Sleep(2000);
                        this.Person_01.Face(this.Person_02);
                    }
                }
            });
        }



        /// <summary>
        /// Pairs a stored roadside position with a float; the callout reads the float as the
        /// heading for both vehicles at that spot.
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

        /// <summary>
        /// Spots used when region 0 is nearest. Each entry is a position and a heading in degrees;
        /// any entry can be added or removed as long as the array stays non-empty.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[]
        {
            new CustomItem(new Vector3(858.994f, -2449.83f, 27.6443f), 85.8977f),//South East Los Santos
            new CustomItem(new Vector3(1045.58f, -2392.91f, 29.7273f), 352.805f),
            new CustomItem(new Vector3(80.1749f, -1846.72f, 24.5402f), 49.8136f),
            new CustomItem(new Vector3(93.5152f, -1834.61f, 25.2699f), 306.735f),
            new CustomItem(new Vector3(92.3463f, -1940.38f, 20.2744f), 214.126f),
            new CustomItem(new Vector3(-6.97528f, -1839.83f, 24.4701f), 50.6752f),
            new CustomItem(new Vector3(-72.2459f, -1785.45f, 27.7199f), 48.2638f),
            new CustomItem(new Vector3(37.3344f, -1580.51f, 28.8968f), 142.82f),
            new CustomItem(new Vector3(38.8794f, -1614.9f, 28.9731f), 243.573f),
            new CustomItem(new Vector3(23.6215f, -1715.41f, 28.9445f), 110.492f),
            new CustomItem(new Vector3(39.1056f, -1745.26f, 28.9468f), 317.111f),
            new CustomItem(new Vector3(121.185f, -1640.13f, 28.8301f), 303.449f),
            new CustomItem(new Vector3(247.668f, -1655.68f, 28.8313f), 228.948f),
            new CustomItem(new Vector3(310.49f, -1714.62f, 28.9111f), 139.957f),
            new CustomItem(new Vector3(243.77f, -1778.96f, 28.2797f), 40.2164f),
            new CustomItem(new Vector3(242.289f, -1873.07f, 26.1422f), 139.715f),
            new CustomItem(new Vector3(214.098f, -2025.69f, 17.9684f), 309.008f),
            new CustomItem(new Vector3(270.138f, -2077.46f, 16.4445f), 16.3496f),
            new CustomItem(new Vector3(315.481f, -2023.72f, 20.2154f), 228.8f),
            new CustomItem(new Vector3(398.56f, -1911.62f, 24.5779f), 236.411f),
            new CustomItem(new Vector3(416.682f, -1884.4f, 25.7818f), 316.135f),
            new CustomItem(new Vector3(489.818f, -1865.86f, 26.316f), 204.768f),
            new CustomItem(new Vector3(-247.679f, -2428.43f, 57.5221f), 54.8911f),
            new CustomItem(new Vector3(-439.266f, -2294f, 62.8944f), 54.5675f),
            new CustomItem(new Vector3(-416.704f, -2337.09f, 63.2116f), 236.094f),
            new CustomItem(new Vector3(224.388f, -854.37f, 29.6486f), 248.104f),
            new CustomItem(new Vector3(231.748f, -974.906f, 28.8356f), 160.122f),
            new CustomItem(new Vector3(293.461f, -957.281f, 28.9371f), 269.423f),
            new CustomItem(new Vector3(515.859f, -861.573f, 39.4201f), 271.482f),
            new CustomItem(new Vector3(731.321f, -861.453f, 42.9904f), 270.459f),
            new CustomItem(new Vector3(674.798f, -841.205f, 42.6412f), 89.1125f),
            new CustomItem(new Vector3(526.745f, -840.956f, 39.8398f), 89.5603f),
            new CustomItem(new Vector3(938.87f, -867.878f, 43.3859f), 211.17f),
            new CustomItem(new Vector3(1054.63f, -978.986f, 43.7869f), 286.993f),
            new CustomItem(new Vector3(1117.35f, -754.501f, 57.3036f), 92.0095f),
            new CustomItem(new Vector3(963.73f, -632.017f, 56.981f), 39.3213f),
            new CustomItem(new Vector3(941.316f, -585.528f, 57.4247f), 299.476f),
            new CustomItem(new Vector3(1076.27f, -487.922f, 63.1136f), 347.934f),
            new CustomItem(new Vector3(1042.91f, -415.846f, 65.8387f), 128.933f),
            new CustomItem(new Vector3(930.249f, -494.205f, 59.2212f), 113.999f),
            new CustomItem(new Vector3(1291.97f, -554.348f, 69.805f), 257.971f),
            new CustomItem(new Vector3(1264.79f, -377.753f, 68.6789f), 341.683f),
            new CustomItem(new Vector3(1159.7f, -346.824f, 67.1184f), 27.9923f),
            new CustomItem(new Vector3(1186.35f, -313.696f, 68.8235f), 102.517f),
            new CustomItem(new Vector3(1145.17f, -383.515f, 66.6966f), 166.833f),
            new CustomItem(new Vector3(1054.22f, -406.712f, 66.5093f), 129.514f),
            new CustomItem(new Vector3(1183.72f, -1740.42f, 36.5704f), 212.526f),
            new CustomItem(new Vector3(1235.39f, -1760.34f, 42.8191f), 299.01f),
            new CustomItem(new Vector3(1362.42f, -1700.26f, 60.667f), 103.053f),
            new CustomItem(new Vector3(1306.91f, -1717.08f, 53.9354f), 115.417f),
            new CustomItem(new Vector3(1248.8f, -1608.98f, 52.6707f), 306.003f),
            new CustomItem(new Vector3(1343.84f, -1544.89f, 52.8352f), 272.505f),
            new CustomItem(new Vector3(1388.48f, -1532, 56.758f), 265.212f),
            new CustomItem(new Vector3(1489.62f, -1500.57f, 66.4167f), 305.478f),
            new CustomItem(new Vector3(259.157f, -1684.57f, 28.7773f), 138.549f),
            new CustomItem(new Vector3(241.604f, -1720.73f, 28.5863f), 321.301f),
            new CustomItem(new Vector3(190.534f, -1734.41f, 28.9345f), 19.6102f),
            new CustomItem(new Vector3(178.987f, -1804.31f, 28.8124f), 182.245f),
            new CustomItem(new Vector3(216.863f, -1828.96f, 26.8768f), 229.548f),
            new CustomItem(new Vector3(302.057f, -1923.44f, 25.2423f), 139.94f),
            new CustomItem(new Vector3(338.002f, -1884.49f, 25.5007f), 322.398f),
            new CustomItem(new Vector3(371.527f, -1843.84f, 27.6863f), 315.158f),
            new CustomItem(new Vector3(428.523f, -1782.66f, 28.3841f), 326.19f),
            new CustomItem(new Vector3(460.64f, -1684.51f, 28.93f), 227.307f),
            new CustomItem(new Vector3(548.252f, -1746.54f, 28.7046f), 155.393f),
            new CustomItem(new Vector3(529.956f, -1824.25f, 27.9123f), 145.411f),
            new CustomItem(new Vector3(448.184f, -1925.46f, 24.3112f), 112.654f),
            new CustomItem(new Vector3(459.945f, -1946.62f, 24.2822f), 207.7f),
            new CustomItem(new Vector3(89.8738f, -2023.14f, 17.7723f), 8.98834f),
            new CustomItem(new Vector3(218.397f, -2074.93f, 17.7289f), 227.154f),
            new CustomItem(new Vector3(251.333f, -2063.7f, 17.0061f), 319.081f),
            new CustomItem(new Vector3(298.81f, -2013.89f, 19.591f), 250.638f),
            new CustomItem(new Vector3(290.657f, -2001.82f, 19.8804f), 141.345f),
            new CustomItem(new Vector3(401.941f, -2056.71f, 21.2423f), 336.8f),
            new CustomItem(new Vector3(-157.336f, -1705.84f, 30.383f), 55.1156f),
            new CustomItem(new Vector3(-173.248f, -1668.95f, 32.9469f), 300.724f),
            new CustomItem(new Vector3(-205.154f, -1635.01f, 33.2476f), 88.4188f),
            new CustomItem(new Vector3(-241.152f, -1600.45f, 33.2441f), 178.66f)

        };

        /// <summary>
        /// Spots for region 1, chosen when the North West Los Santos anchor is nearest; same format
        /// and non-empty rule as possibleLocations_01.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem(new Vector3(-1133.58f, -1522.9f, 3.91637f), 217.081f),//North West Los Santos
            new CustomItem(new Vector3(-1113.19f, -1518.95f, 4.03674f), 309.644f),
            new CustomItem(new Vector3(-1177.99f, -1515.38f, 3.90666f), 125.735f),
            new CustomItem(new Vector3(-1189.1f, -1495.88f, 4.02172f), 39.0735f),
            new CustomItem(new Vector3(-1134.61f, -1571.62f, 3.92985f), 123.875f),
            new CustomItem(new Vector3(-1113.8f, -1615.68f, 3.96343f), 215.97f),
            new CustomItem(new Vector3(-1087.05f, -1589.65f, 3.92145f), 214.948f),
            new CustomItem(new Vector3(-1062.6f, -1576.76f, 4.14221f), 303.146f),
            new CustomItem(new Vector3(-988.676f, -1549.65f, 4.57014f), 303.413f),
            new CustomItem(new Vector3(-926.375f, -1538, 4.66306f), 288.021f),
            new CustomItem(new Vector3(-966.137f, -1550.67f, 4.71784f), 121.317f),
            new CustomItem(new Vector3(-1028.42f, -1585.13f, 4.80932f), 122.249f),
            new CustomItem(new Vector3(-1046.3f, -1561.77f, 4.55533f), 127.837f),
            new CustomItem(new Vector3(-1027.31f, -1524.84f, 5.14696f), 316.861f),
            new CustomItem(new Vector3(-1052.54f, -1471.25f, 4.60094f), 307.822f),
            new CustomItem(new Vector3(-1015.04f, -1462.43f, 4.68019f), 281.287f),
            new CustomItem(new Vector3(-980.315f, -1470.9f, 4.65839f), 217.361f),
            new CustomItem(new Vector3(-1013.23f, -1432.22f, 4.69228f), 108.434f),
            new CustomItem(new Vector3(-1045.21f, -1430.32f, 5.06624f), 344.886f),
            new CustomItem(new Vector3(-1070.36f, -1396.99f, 4.76034f), 246.295f),
            new CustomItem(new Vector3(-1131.28f, -1436.56f, 4.61113f), 121.559f),
            new CustomItem(new Vector3(-1127.27f, -1472.52f, 4.20731f), 125.226f),
            new CustomItem(new Vector3(-1124.22f, -1482.65f, 4.14911f), 305.721f),
            new CustomItem(new Vector3(-1072.5f, -1497.69f, 4.61183f), 217.522f),
            new CustomItem(new Vector3(-1135.09f, -1572.2f, 3.93571f), 120.639f),
            new CustomItem(new Vector3(-1174.71f, -1401.14f, 4.35897f), 12.4073f),
            new CustomItem(new Vector3(-1206.64f, -1339.64f, 4.33243f), 57.4074f),
            new CustomItem(new Vector3(-1188.81f, -1367.23f, 4.30993f), 295.618f),
            new CustomItem(new Vector3(-1184.92f, -1380.39f, 4.357f), 216.725f),
            new CustomItem(new Vector3(-1231.76f, -1255.57f, 5.54229f), 107.447f),
            new CustomItem(new Vector3(-1299.96f, -1280.25f, 3.89395f), 108.653f),
            new CustomItem(new Vector3(-1275.64f, -1336.25f, 3.87913f), 199.2f),
            new CustomItem(new Vector3(-1515.22f, -435.58f, 35.0834f), 342.884f),
            new CustomItem(new Vector3(-1539.94f, -474.534f, 34.9665f), 121.7f),
            new CustomItem(new Vector3(-1605.58f, -465.833f, 36.9114f), 50.5922f),
            new CustomItem(new Vector3(-1617.86f, -482.026f, 36.7746f), 231.719f),
            new CustomItem(new Vector3(-993.73f, -392.542f, 37.3549f), 207.8f),
            new CustomItem(new Vector3(-915.329f, -413.51f, 37.1089f), 297.256f),
            new CustomItem(new Vector3(-762.16f, -344.996f, 35.6041f), 248.676f),
            new CustomItem(new Vector3(-644.966f, -414.047f, 34.2984f), 181.436f),
            new CustomItem(new Vector3(-683.735f, -467.941f, 33.7674f), 91.9507f),
            new CustomItem(new Vector3(-1080.74f, -583.328f, 18.1535f), 118.254f),
            new CustomItem(new Vector3(-1088.76f, -670.417f, 19.7434f), 313.771f),
            new CustomItem(new Vector3(-815.832f, -555.974f, 23.134f), 279.281f),
            new CustomItem(new Vector3(-567.188f, -550.205f, 25.6368f), 269.206f),
            new CustomItem(new Vector3(-476.552f, -539.911f, 24.7353f), 269.48f),
            new CustomItem(new Vector3(-403.198f, -487.781f, 24.7148f), 88.978f),
            new CustomItem(new Vector3(-60.4817f, -537.889f, 31.5989f), 270.17f),
            new CustomItem(new Vector3(190.642f, -552.952f, 37.7835f), 272.208f),
            new CustomItem(new Vector3(335.833f, -554.94f, 43.4311f), 263.408f),
            new CustomItem(new Vector3(308.831f, -500.716f, 42.8065f), 338.411f),
            new CustomItem(new Vector3(447.786f, -369.543f, 46.5213f), 324.262f),
            new CustomItem(new Vector3(505.826f, -357.545f, 42.9848f), 148.242f),
            new CustomItem(new Vector3(638.569f, -317.636f, 43.2201f), 339.684f),
            new CustomItem(new Vector3(392.48f, -201.248f, 58.5175f), 343.948f),
            new CustomItem(new Vector3(333.539f, -185.138f, 57.2746f), 71.3853f),
            new CustomItem(new Vector3(174.562f, -139.013f, 57.8153f), 336.533f),
            new CustomItem(new Vector3(219.841f, -32.8027f, 69.3434f), 251.881f),
            new CustomItem(new Vector3(55.1272f, 6.45274f, 68.7863f), 71.9127f),
            new CustomItem(new Vector3(41.2579f, 35.8047f, 71.0959f), 338.23f),
            new CustomItem(new Vector3(-4.31745f, 12.9803f, 70.5732f), 249.72f),
            new CustomItem(new Vector3(-1088.88f, -915.126f, 2.74886f), 296.693f),
            new CustomItem(new Vector3(-1112.21f, -948.904f, 2.01637f), 214.247f),
            new CustomItem(new Vector3(-1069.23f, -1032.31f, 1.71509f), 125.007f),
            new CustomItem(new Vector3(-1045.21f, -1022.77f, 1.77495f), 302.999f),
            new CustomItem(new Vector3(-994.378f, -1113.74f, 1.77398f), 290.274f),
            new CustomItem(new Vector3(-1045.83f, -1142.66f, 1.74956f), 112.767f)
        };

        /// <summary>
        /// Spots for region 2, which takes county officer and car models; same format as the other
        /// location arrays.
        /// </summary>
        private CustomItem[] possibleLocations_03 = new CustomItem[]
        {
             new CustomItem(new Vector3(2098.38f, 3008.2f, 44.9732f), 96.9762f),//East San Andreas
             new CustomItem(new Vector3(1934.49f, 2986.63f, 45.5399f), 16.8957f),
             new CustomItem(new Vector3(1533.12f, 2778.33f, 37.9194f), 121.835f),
             new CustomItem(new Vector3(1364.89f, 2695.75f, 37.4488f), 101.974f),
             new CustomItem(new Vector3(1242.78f, 2710.61f, 37.9216f), 47.6552f),
             new CustomItem(new Vector3(1195.63f, 2669.55f, 37.6962f), 141.654f),
             new CustomItem(new Vector3(1205.87f, 2671.13f, 37.6565f), 237.149f),
             new CustomItem(new Vector3(1190.1f, 2690.23f, 37.6462f), 85.7088f),
             new CustomItem(new Vector3(1127.64f, 2655.7f, 37.9137f), 102.28f),
             new CustomItem(new Vector3(1114.51f, 2668.91f, 37.9888f), 85.5406f),
             new CustomItem(new Vector3(1148.33f, 2706.55f, 38.0194f), 0.770971f),
             new CustomItem(new Vector3(1014.12f, 2698.59f, 39.4162f), 89.084f),
             new CustomItem(new Vector3(1021.67f, 2679.13f, 39.4326f), 200.774f),
             new CustomItem(new Vector3(1040.79f, 2681.78f, 39.1496f), 270.13f),
             new CustomItem(new Vector3(1055.51f, 2672.54f, 39.4394f), 187.863f),
             new CustomItem(new Vector3(1045.46f, 2681.15f, 39.1142f), 94.3027f),
             new CustomItem(new Vector3(931.828f, 2707.14f, 40.3948f), 14.2147f),
             new CustomItem(new Vector3(814.457f, 2706.96f, 40.1674f), 88.8956f),
             new CustomItem(new Vector3(664.978f, 2728.86f, 41.7498f), 5.74376f),
             new CustomItem(new Vector3(579.194f, 2728.93f, 41.9763f), 96.2047f),
             new CustomItem(new Vector3(606.448f, 2729.77f, 41.8777f), 281.792f),
             new CustomItem(new Vector3(513.844f, 2692.59f, 42.4426f), 96.2386f),
             new CustomItem(new Vector3(275.303f, 2704.11f, 43.9573f), 6.47276f),
             new CustomItem(new Vector3(273.626f, 2621.1f, 44.5131f), 167.827f),
             new CustomItem(new Vector3(349.738f, 2593.77f, 43.6187f), 287.78f),
             new CustomItem(new Vector3(493.358f, 2674.68f, 42.7775f), 270.297f),
             new CustomItem(new Vector3(552.021f, 2682.06f, 42.051f), 273.529f),
             new CustomItem(new Vector3(778.578f, 2691.91f, 39.9529f), 267.896f),
             new CustomItem(new Vector3(888.795f, 2689.01f, 40.6214f), 267.727f),
             new CustomItem(new Vector3(1365.04f, 2679.83f, 37.5131f), 280.445f),
             new CustomItem(new Vector3(1605.31f, 2810.07f, 38.7145f), 301.953f),
             new CustomItem(new Vector3(1844.26f, 2937.64f, 45.449f), 284.279f),
             new CustomItem(new Vector3(2342.45f, 2923.45f, 47.8371f), 137.979f),
             new CustomItem(new Vector3(2092.74f, 2686.4f, 50.6038f), 128.908f),
             new CustomItem(new Vector3(2105.66f, 2626.7f, 51.7393f), 306.237f),
             new CustomItem(new Vector3(2400.87f, 2871.78f, 40.1389f), 308.321f),
             new CustomItem(new Vector3(2374.5f, 2911.8f, 40.1964f), 128.058f),
             new CustomItem(new Vector3(2464.5f, 2824.76f, 48.1776f), 213.891f),
             new CustomItem(new Vector3(2557.42f, 2628.69f, 37.8087f), 130.05f),
             new CustomItem(new Vector3(2581.07f, 2319.47f, 20.0138f), 166.039f),
             new CustomItem(new Vector3(2596.17f, 2327.32f, 20.2599f), 346.495f),
             new CustomItem(new Vector3(2474.48f, 2894.32f, 46.8119f), 320.417f),
             new CustomItem(new Vector3(2633.52f, 3085.51f, 47.7937f), 318.023f),
             new CustomItem(new Vector3(2760.34f, 3277.17f, 55.664f), 336.115f),
             new CustomItem(new Vector3(2754.49f, 3420.19f, 56.141f), 66.5326f),
             new CustomItem(new Vector3(2779.96f, 3464.74f, 55.3479f), 339.819f),
             new CustomItem(new Vector3(2832.21f, 3550.82f, 53.7658f), 158.857f),
             new CustomItem(new Vector3(2902.02f, 3634.05f, 52.545f), 345.238f),
             new CustomItem(new Vector3(2939.37f, 3772.99f, 52.558f), 346.258f),
             new CustomItem(new Vector3(2903.15f, 3973.59f, 51.5128f), 187.91f),
             new CustomItem(new Vector3(2873.69f, 4236.23f, 49.9403f), 20.7518f),
             new CustomItem(new Vector3(2699.96f, 4383.53f, 46.9256f), 119.393f),
             new CustomItem(new Vector3(2543.61f, 4212.88f, 40.4635f), 106.04f),
             new CustomItem(new Vector3(2488.1f, 4116.37f, 37.9946f), 78.3646f),
             new CustomItem(new Vector3(2500.18f, 4094.39f, 38.0807f), 333.655f),
             new CustomItem(new Vector3(2366.32f, 3891.14f, 35.3657f), 303.479f),
             new CustomItem(new Vector3(2032.61f, 3694.95f, 32.9853f), 298.516f),
             new CustomItem(new Vector3(1994.7f, 3771.86f, 32.0966f), 44.5217f),
             new CustomItem(new Vector3(2005.65f, 3767.67f, 32.0964f), 314.567f),
             new CustomItem(new Vector3(1974.41f, 3843.63f, 31.9222f), 107.091f),
             new CustomItem(new Vector3(1954.88f, 3855.88f, 31.8556f), 221.994f),
             new CustomItem(new Vector3(1718.05f, 3758.87f, 34.0058f), 31.5285f),
             new CustomItem(new Vector3(1706.18f, 3475.79f, 37.4397f), 209.533f),
             new CustomItem(new Vector3(1220.21f, 3543.99f, 35.015f), 89.2152f),
             new CustomItem(new Vector3(1746.27f, 4596.23f, 40.2169f), 41.5361f),
             new CustomItem(new Vector3(1712.23f, 4700.88f, 42.649f), 284.119f),
             new CustomItem(new Vector3(1681.09f, 4734.44f, 41.9305f), 199.15f),
             new CustomItem(new Vector3(1679.13f, 4823.54f, 41.8783f), 8.6249f),
             new CustomItem(new Vector3(1663.11f, 4828.65f, 41.9734f), 107.695f),
             new CustomItem(new Vector3(1662.56f, 4858.72f, 41.9119f), 184.802f),
             new CustomItem(new Vector3(1698.94f, 4948.85f, 42.7456f), 243.274f),
             new CustomItem(new Vector3(1691.62f, 4937.46f, 42.0233f), 148.072f),
             new CustomItem(new Vector3(1678.97f, 4926.47f, 41.9795f), 240.19f),
             new CustomItem(new Vector3(1660.18f, 4926.79f, 41.995f), 165.99f),
             new CustomItem(new Vector3(1859.38f, 5089.47f, 52.6578f), 306.166f),
             new CustomItem(new Vector3(2017.32f, 5061.01f, 41.7905f), 224.336f),
             new CustomItem(new Vector3(2131.01f, 4958.52f, 40.868f), 44.4525f),
             new CustomItem(new Vector3(2213.82f, 4945.82f, 41.1149f), 316.198f),
             new CustomItem(new Vector3(2263.92f, 5012.36f, 42.7847f), 135.067f),
             new CustomItem(new Vector3(2190.75f, 4826.49f, 44.7636f), 166.96f),
             new CustomItem(new Vector3(2732.01f, 4895.49f, 33.5114f), 136.716f),
             new CustomItem(new Vector3(2675.01f, 4836.01f, 33.5743f), 135.675f),
             new CustomItem(new Vector3(2583.33f, 4748.94f, 33.4503f), 135.624f),
             new CustomItem(new Vector3(2550.47f, 4685.11f, 33.6819f), 179.615f),
             new CustomItem(new Vector3(2651.82f, 4797.32f, 33.4673f), 315.93f),
             new CustomItem(new Vector3(2690.13f, 4838.93f, 33.5775f), 314.249f),
             new CustomItem(new Vector3(2826.81f, 4972.68f, 33.4928f), 312.2f),
             new CustomItem(new Vector3(2965.85f, 5035.9f, 29.3127f), 271.537f),
             new CustomItem(new Vector3(2990.75f, 5050.64f, 28.11f), 94.0502f),
             new CustomItem(new Vector3(3138.56f, 5032.27f, 21.5763f), 266.593f),
             new CustomItem(new Vector3(2892.28f, 4734.01f, 48.7904f), 255.889f),
             new CustomItem(new Vector3(2871.33f, 4768.16f, 48.6492f), 25.8235f)
        };

        /// <summary>
        /// Spots for region 3, also a county region; an entry's heading sets how both cars face,
        /// and the suspect car spawns 8 units ahead along it.
        /// </summary>
        private CustomItem[] possibleLocations_04 = new CustomItem[]
        {
            new CustomItem(new Vector3(1578.1f, 6436.77f, 24.6914f), 266.988f),//North West San Andreas
            new CustomItem(new Vector3(1644.18f, 6413.59f, 28.4822f), 254.545f),
            new CustomItem(new Vector3(1725.08f, 6394.59f, 34.3116f), 25.4342f),
            new CustomItem(new Vector3(1706.93f, 6408.98f, 33.0454f), 57.9537f),
            new CustomItem(new Vector3(1842.27f, 6369.76f, 40.4493f), 79.2018f),
            new CustomItem(new Vector3(1585.41f, 6436.21f, 24.9407f), 11.863f),
            new CustomItem(new Vector3(1512.26f, 6458.59f, 22.5629f), 69.4644f),
            new CustomItem(new Vector3(1351.1f, 6498.46f, 19.8549f), 80.8612f),
            new CustomItem(new Vector3(1141.25f, 6501.74f, 20.9987f), 86.2574f),
            new CustomItem(new Vector3(825.463f, 6508.7f, 22.7985f), 85.5049f),
            new CustomItem(new Vector3(531.533f, 6565.19f, 27.4344f), 74.6298f),
            new CustomItem(new Vector3(201.43f, 6593.24f, 31.5765f), 2.66624f),
            new CustomItem(new Vector3(132.143f, 6611.01f, 31.7576f), 346.692f),
            new CustomItem(new Vector3(183.696f, 6574.27f, 31.7602f), 113.184f),
            new CustomItem(new Vector3(126.418f, 6564.05f, 31.4433f), 44.5096f),
            new CustomItem(new Vector3(11.8316f, 6649.43f, 31.3394f), 109.291f),
            new CustomItem(new Vector3(-88.414f, 6584.24f, 29.3862f), 131.264f),
            new CustomItem(new Vector3(-183.424f, 6442.65f, 31.0528f), 303.998f),
            new CustomItem(new Vector3(-260.375f, 6397.65f, 30.8059f), 117.71f),
            new CustomItem(new Vector3(-352.138f, 6326.42f, 29.7836f), 132.303f),
            new CustomItem(new Vector3(-418.137f, 6236.61f, 30.9202f), 174.937f),
            new CustomItem(new Vector3(-406.66f, 6215.24f, 31.3758f), 354.773f),
            new CustomItem(new Vector3(-336.093f, 6255.99f, 31.4381f), 227.628f),
            new CustomItem(new Vector3(-322.846f, 6259.95f, 31.2739f), 41.3153f),
            new CustomItem(new Vector3(-317.418f, 6339.72f, 30.1971f), 312.368f),
            new CustomItem(new Vector3(-279.941f, 6372.04f, 30.4343f), 300.091f),
            new CustomItem(new Vector3(-152.686f, 6499.35f, 29.4572f), 330.012f),
            new CustomItem(new Vector3(-52.9221f, 6594.34f, 29.4984f), 308.143f),
            new CustomItem(new Vector3(39.1268f, 6583.92f, 31.2562f), 135.948f),
            new CustomItem(new Vector3(-36.9457f, 6528, 31.4065f), 47.9233f),
            new CustomItem(new Vector3(-64.7869f, 6542.71f, 31.4077f), 224.699f),
            new CustomItem(new Vector3(-14.6856f, 6509.73f, 31.213f), 315.932f),
            new CustomItem(new Vector3(-74.2017f, 6483.65f, 31.4084f), 65.9106f),
            new CustomItem(new Vector3(-60.4451f, 6464.51f, 31.2516f), 315.248f),
            new CustomItem(new Vector3(-84.8296f, 6433.24f, 31.3748f), 257.275f),
            new CustomItem(new Vector3(-210.665f, 6341.89f, 31.4013f), 48.3256f),
            new CustomItem(new Vector3(-263.04f, 6280.29f, 31.2197f), 136.703f),
            new CustomItem(new Vector3(-258.327f, 6267.74f, 31.1877f), 314.703f),
            new CustomItem(new Vector3(-200.961f, 6322.06f, 31.259f), 314.536f),
            new CustomItem(new Vector3(-332.799f, 6210.54f, 31.1497f), 137.472f),
            new CustomItem(new Vector3(-347.117f, 6156.54f, 31.4059f), 226.912f),
            new CustomItem(new Vector3(-296.05f, 6046.57f, 31.4148f), 242.854f),
            new CustomItem(new Vector3(-200.647f, 6160.92f, 31.168f), 315.349f),
            new CustomItem(new Vector3(-196.743f, 6211.83f, 31.4037f), 56.8002f),
            new CustomItem(new Vector3(-215.759f, 6195.11f, 31.4056f), 134.456f),
            new CustomItem(new Vector3(-254.943f, 6174.39f, 31.1729f), 220.918f),
            new CustomItem(new Vector3(-288.992f, 6205.56f, 31.2561f), 223.243f),
            new CustomItem(new Vector3(-221.984f, 6203.07f, 31.4061f), 313.953f),
            new CustomItem(new Vector3(-133.619f, 6221.42f, 31.2092f), 245.241f),
            new CustomItem(new Vector3(-46.5221f, 6288.55f, 31.2164f), 225.857f),
            new CustomItem(new Vector3(31.1829f, 6284.73f, 31.1673f), 299.375f),
            new CustomItem(new Vector3(5.4772f, 6335.26f, 31.1508f), 129.849f),
            new CustomItem(new Vector3(248.162f, 6552.88f, 31.1202f), 277.453f),
            new CustomItem(new Vector3(866.277f, 6480.48f, 21.7639f), 265.879f),
            new CustomItem(new Vector3(1190, 6477.11f, 20.9078f), 271.652f),
            new CustomItem(new Vector3(1762.84f, 6334.72f, 36.2715f), 263.011f),
            new CustomItem(new Vector3(2094.73f, 6033.28f, 50.2519f), 230.806f),
            new CustomItem(new Vector3(2411.22f, 5683.64f, 45.1322f), 206.34f),
            new CustomItem(new Vector3(2501.37f, 5465.81f, 44.459f), 200.118f),
            new CustomItem(new Vector3(2567.74f, 5226.49f, 44.5931f), 195.331f),
            new CustomItem(new Vector3(-963.57f, 5417.66f, 39.1171f), 114.309f),
            new CustomItem(new Vector3(-1012.05f, 5362.25f, 42.3891f), 309.857f),
            new CustomItem(new Vector3(-1310.09f, 5153.7f, 61.0995f), 338.41f),
            new CustomItem(new Vector3(-1345.98f, 5140.07f, 61.6985f), 135.072f),
            new CustomItem(new Vector3(-1522.42f, 5000.99f, 62.4839f), 138.845f),
            new CustomItem(new Vector3(-1534.02f, 4950.4f, 61.9151f), 316.624f),
            new CustomItem(new Vector3(-1589.77f, 4921.35f, 61.3201f), 136.44f),
            new CustomItem(new Vector3(-1654.67f, 4861.4f, 60.7512f), 133.105f),
            new CustomItem(new Vector3(-1711.69f, 4783.49f, 58.7441f), 306.489f),
            new CustomItem(new Vector3(-1831.21f, 4698.1f, 56.9614f), 133.516f),
            new CustomItem(new Vector3(-1986.65f, 4543.43f, 56.9858f), 136.512f),
            new CustomItem(new Vector3(-1975.54f, 4532.1f, 56.9856f), 317.175f),
            new CustomItem(new Vector3(-1874.38f, 4633.16f, 56.9559f), 314.203f),
            new CustomItem(new Vector3(-2065.75f, 4450.68f, 58.4671f), 295.439f),
            new CustomItem(new Vector3(-2130.93f, 4463.99f, 63.2515f), 95.4415f),
            new CustomItem(new Vector3(-2207.15f, 4378.99f, 53.8973f), 159.559f),
            new CustomItem(new Vector3(-2201.11f, 4262.27f, 47.8872f), 256.087f),
            new CustomItem(new Vector3(-2221.24f, 4241.93f, 46.8447f), 158.129f),
            new CustomItem(new Vector3(-2275.29f, 4244.36f, 43.5559f), 143.558f),
            new CustomItem(new Vector3(-2308.05f, 4138.05f, 37.8332f), 335.724f),
            new CustomItem(new Vector3(-2359.65f, 4054.79f, 30.7829f), 168.483f),
            new CustomItem(new Vector3(-2447.19f, 3831, 22.4991f), 152.502f),
            new CustomItem(new Vector3(-2493.57f, 3638.89f, 13.8487f), 173.873f),
            new CustomItem(new Vector3(-2404.01f, 3572.44f, 17.4465f), 187.376f),
            new CustomItem(new Vector3(-2451.37f, 3727.83f, 16.0898f), 345.227f),
            new CustomItem(new Vector3(-2599.19f, 2279.05f, 28.3044f), 268.425f),
            new CustomItem(new Vector3(-2444.95f, 2285.27f, 31.564f), 256.175f),
            new CustomItem(new Vector3(-2463.11f, 2314.9f, 31.3926f), 65.969f),
            new CustomItem(new Vector3(-2523.73f, 2332.73f, 32.9754f), 54.9433f),
            new CustomItem(new Vector3(-2547.38f, 2323.06f, 32.9768f), 99.4443f),
            new CustomItem(new Vector3(-2624.65f, 2312.66f, 26.1262f), 115.079f),
            new CustomItem(new Vector3(-2586.36f, 2294.47f, 29.544f), 87.988f),
            new CustomItem(new Vector3(-2262.1f, 2262.64f, 32.6343f), 295.106f),
            new CustomItem(new Vector3(-2166.15f, 2316.96f, 34.8147f), 87.9829f),
            new CustomItem(new Vector3(-2127.99f, 2301.38f, 37.1041f), 271.401f),
            new CustomItem(new Vector3(-2061.73f, 2313.11f, 36.5265f), 292.58f),
            new CustomItem(new Vector3(-1880.87f, 2372.51f, 34.2514f), 283.69f),
            new CustomItem(new Vector3(-1860, 2392.07f, 32.8339f), 98.3163f),
            new CustomItem(new Vector3(-1623.78f, 2412.61f, 26.1524f), 253.611f),
            new CustomItem(new Vector3(-1617.02f, 2425.23f, 26.1222f), 71.7604f),
            new CustomItem(new Vector3(-1467.03f, 2398.05f, 26.5722f), 276.557f),
            new CustomItem(new Vector3(-1470.03f, 2409.1f, 26.5534f), 100.894f),
            new CustomItem(new Vector3(-1292.49f, 2486.07f, 22.074f), 313.053f),
            new CustomItem(new Vector3(-1280, 2540.44f, 18.3042f), 78.8045f),
            new CustomItem(new Vector3(-1378.73f, 2607.35f, 17.5602f), 47.9955f),
            new CustomItem(new Vector3(-1177.12f, 2601.22f, 14.9593f), 312.77f),
            new CustomItem(new Vector3(-1073.38f, 2691.4f, 20.5281f), 310.524f),
            new CustomItem(new Vector3(-1084.75f, 2701.43f, 20.3948f), 126.711f),
            new CustomItem(new Vector3(-1144.97f, 2656.19f, 17.4708f), 63.1784f),
            new CustomItem(new Vector3(-864.994f, 2742.86f, 23.1523f), 276.299f)
        };
    }

}

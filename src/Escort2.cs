/*
 * Runs an escort callout in which a guard driving a police transport spawns near the player and
 * must reach a destination chosen from the region nearest the player, while one of two attack
 * variants plays out. OnBeforeCalloutDisplayed picks the destination. OnCalloutAccepted rolls the
 * variant and spawns the guard, the vehicle and the attackers. Process polls distances each tick
 * to advance the EEscort2State machine and to trigger the attack. Timed steps run on GameFiber
 * delegates that sleep and then re-check state, which End sets to Failed. calloutType (3 for an
 * on-foot ambush at the destination, 2 for a car that chases the guard) decides which entities
 * exist and what End cleans up.
 */
using Rage;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using System;
using System.Drawing;
using LSPD_First_Response.Engine.Scripting.Entities;
using Rage.Native;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Escort progress as Process reads it: EnRoute until the player reaches the guard, OnScene
    /// briefly before the escort fiber runs, Investigating while the guard drives, Arrived during
    /// the final wait, and Failed once End has run.
    /// </summary>
    enum EEscort2State
    {
        EnRoute = 0,
        OnScene,
        Investigating,
        Arrived,
        Failed,
        Fleeing
    }

    [CalloutInfo("Escort2", CalloutProbability.High)]
    public class Escort2 : Callout
    {
        private int updating = 0;
        private int calloutType = 0;
        private int randomNess = 0;
        /// <summary>
        /// Starts at float.MaxValue so the first region's distance always replaces it; afterwards
        /// it and nearestRegion hold the closest region found.
        /// </summary>
        private float distancePicked = float.MaxValue;
        private int nearestRegion = 0;
        /// <summary>
        /// Set to 1 inside the FixedAmbush and EvadeAttack fibers; Process calls either one only
        /// while this is 0.
        /// </summary>
        private int ambushStarted = 0;

        private EEscort2State state;

        private Rage.Ped Person_01;
        private Rage.Ped Person_02;
        private Rage.Ped Person_03;

        private LHandle Pursuit;
        private Vehicle Vehicle_01;
        private Vehicle Vehicle_02;
        private Vehicle Vehicle_03;

        private Vector3 SpawnPoint;
        private Blip SuspectBlip1;
        private Blip SearchArea;
        private Vector3 location;

        /// <summary>
        /// _random is shared by the three static pickers below.
        /// </summary>
        private static Random _random = new Random();
        private static Random __random = new Random();
        private static Random randomLocation = new Random();

        static public string GetUsableVehicle()
        {
            string[] vehicles = { "glendale", "sadler", "adder", "baller", "bison", "buffalo", "bus", "elegy2", "flatbed", "granger", "rancherxl", "regina", "taco", "mule3", "windsor", "feltzer3", "trash", "tourbus", "sentinel", "sabregt", "pony", "mule", "landstalker", "journey" };
            // Next(0, 24) gives an index from 0 to 23, one per model name, each equally likely.
            int randomIndex = _random.Next(0, vehicles.Length);
            string chosenVehicle = vehicles[randomIndex];
            return chosenVehicle;
        }

        static public string GetRandomMeleeWeapon()
        {
            // Picks one of the ten melee weapon names with equal chance from the shared generator.
            string[] vehicles = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            int randomIndex = _random.Next(0, vehicles.Length);
            string chosenVehicle = vehicles[randomIndex];
            return chosenVehicle;
        }

        static public string GetRandomWeapon()
        {
            // One of twelve firearm names, used to arm attackers in both variants.
            string[] vehicles = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            int randomIndex = _random.Next(0, vehicles.Length);
            string chosenVehicle = vehicles[randomIndex];
            return chosenVehicle;
        }

        /// <summary>
        /// Pairs a destination position with an integer value; OnBeforeCalloutDisplayed copies both
        /// out of the chosen entry.
        /// </summary>
        public class CustomItem
        {
            public Rage.Vector3 position;
            public int value;

            public CustomItem(Rage.Vector3 pos, int val)
            {
                position = pos;
                value = val;
            }
        }

        /// <summary>
        /// Destinations used when region 0 is nearest to the player; with two entries, the pick is
        /// a coin flip.
        /// </summary>
        private CustomItem[] possibleLocations_01 =
        {
            new CustomItem(new Rage.Vector3(-858.103f, -2415.93f, 13.9445f), 0),
            new CustomItem(new Rage.Vector3(430.466f, -1021.59f, 28.8317f), 5)
        };

        /// <summary>
        /// Destinations used when region 1 is nearest.
        /// </summary>
        private CustomItem[] possibleLocations_02 =
        {
            new CustomItem(new Rage.Vector3(1860.29f, 2606.45f, 45.6721f), 9),
            new CustomItem(new Rage.Vector3(-441.764f, 6036.74f, 31.3406f), 1)
        };

        private Persona Person_01_Persona;

        private int calloutValue;

        public override bool OnBeforeCalloutDisplayed()
        {
            Rage.Vector3 playerPosition = Game.LocalPlayer.Character.Position;

            // Each region is a name and a reference point. Only the point is used to measure
            // distance, and the index of the nearest region selects the destination list.
            Tuple<string, Rage.Vector3>[] regions =
            {
          Tuple.Create("South East Los Santos", new Rage.Vector3(-56.1201f, -542.9680f, 40.1534f)),
          Tuple.Create("North West San Andreas", new Rage.Vector3(226.2540f, 2294.7700f, 80.2983f))
            };

            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Rage.Vector3.Distance(playerPosition, regions[i].Item2);
                // Strict less-than keeps the earlier region on a tie. Example: a player 3000 units
                // from region 0 and 2500 from region 1 ends with nearestRegion 1.
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            string closestRegion = regions[nearestRegion].Item1;
            Rage.Vector3 closestRegionCoordinates = regions[nearestRegion].Item2;

            if (nearestRegion == 0)
            {
                // Next(2) yields 0 or 1. location becomes the guard's drive target and, in the
                // ambush variant, the spot where the attackers spawn.
                CustomItem chosenLocation_01 = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = chosenLocation_01.position;
                calloutValue = chosenLocation_01.value;
            }
            else if (nearestRegion == 1)
            {
                CustomItem chosenLocation_02 = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = chosenLocation_02.position;
                calloutValue = chosenLocation_02.value;
            }

            // The escort starts near the player, not at the destination: SpawnPoint is a street
            // point 300 to 900 units away, while location stays the end of the drive.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // The callout is not offered while the player is within 100 units of the start point.
            AddMinimumDistanceCheck(100f, SpawnPoint);
            CalloutMessage = "Priority Escort";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_OFFICER_IN_NEED_OF_ASSISTANCE_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            // Next(1, 3) returns 1 or 2, so calloutType becomes 3 or 2 with equal chance.
            int calloutTypeDicide = new Random().Next(1, 3);
            if (calloutTypeDicide == 1)
            {
                calloutType = 3;
            }
            else if (calloutTypeDicide == 2)
            {
                calloutType = 2;
            }
            else
            {
                calloutType = 1;
            }
            Game.LogTrivial("Callout Type = " + calloutType.ToString());
            Person_01 = new Ped("s_m_m_prisguard_01", SpawnPoint, 0);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            // The transport is placed three units from the guard along its local Y offset, and the
            // guard is then warped into the driver seat (-1).
            Vehicle_01 = new Vehicle("policet", Person_01.GetOffsetPosition(new Rage.Vector3(0, 3, 0)), 0f);
            Vehicle_01.IsPersistent = true;
            Person_01.WarpIntoVehicle(Vehicle_01, -1);
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Priority Escord~w~", "Escort detail needed for high profile evidence transport.");
            // Returning false here refuses the callout when a spawn did not produce an entity.
            if (!Person_01.Exists())
                return false;
            if (!Vehicle_01.Exists())
                return false;

            // Ambush variant: two peds, created without a model name, stand three units apart at
            // the destination itself and wait there until FixedAmbush arms them.
            if (calloutType == 3)
            {
                Person_02 = new Ped(location, 0);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
                Person_03 = new Ped(Person_02.GetOffsetPositionFront(3), 0);
                Person_03.IsPersistent = true;
                Person_03.BlockPermanentEvents = true;
                if (!Person_02.Exists())
                    return false;
                if (!Person_03.Exists())
                    return false;
            }
            // Chase variant: the attackers' car is parked at the destination with both attackers
            // inside as driver and front passenger; StartEscortTask_01 later moves it near the
            // player.
            if (calloutType == 2)
            {
                Vehicle_02 = new Vehicle(GetUsableVehicle(), location, 0);
                Vehicle_02.IsPersistent = true;
                Person_02 = new Ped(Vehicle_01.GetOffsetPositionFront(3), 0);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
                Person_03 = new Ped(Person_02.GetOffsetPositionFront(3), 0);
                Person_03.IsPersistent = true;
                Person_03.BlockPermanentEvents = true;
                Person_02.WarpIntoVehicle(Vehicle_02, -1);
                Person_03.WarpIntoVehicle(Vehicle_02, 0);
                if (!Person_02.Exists())
                    return false;
                if (!Person_03.Exists())
                    return false;
                if (!Vehicle_02.Exists())
                    return false;
            }
            // The blip and its route lead the player to the guard; StartEscortTask_01 turns this
            // route off once the escort begins.
            SuspectBlip1 = Person_01.AttachBlip();
            SuspectBlip1.Color = Color.LightBlue;
            SuspectBlip1.IsRouteEnabled = true;

            state = EEscort2State.EnRoute;

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // Setting OnScene before starting the fiber stops the next tick from starting a second
            // escort, because the fiber sets Investigating only once it runs.
            if (state == EEscort2State.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) < 60.0f)
            {
                state = EEscort2State.OnScene;
                StartEscortTask_01();
            }
            // The ambush variant triggers when the guard is within 200 units of the destination,
            // where the two peds were spawned.
            if (calloutType == 3 && ambushStarted == 0 && Person_01.DistanceTo(location) < 200.0f)
            {
                FixedAmbush();
            }

            // The chase variant triggers when the guard comes within 40 units of the chase driver;
            // EvadeAttack then turns the siren on and speeds the guard up.
            if (calloutType == 2 && ambushStarted == 0 && Person_01.DistanceTo(Person_02) < 40.0f)
            {
                EvadeAttack();
            }

            // Being within 10 units of the destination counts as arrival.
            if (state == EEscort2State.Investigating && Person_01.DistanceTo(location) < 10.0f)
            {
                FinishTask();
            }

            // A dead guard ends the callout as a failure, whatever the current state.
            if (Person_01.IsDead)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Update~w~", "The evidence was stolen, you have failed.");
                Game.DisplayHelp("Callout Ended");
                End();
            }

            if (state == EEscort2State.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // The key in Settings.EndCall ends the callout at any point.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            base.End();
            // Ending before FinishTask's wait is over (the guard died, or the End key) is no
            // delivery: FinishTask checks this state before it reports success, and the
            // pursuers and the ambush before they turn hostile.
            state = EEscort2State.Failed;
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }
            if (SuspectBlip1.Exists())
            {
                SuspectBlip1.Delete();
            }
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }
            if (Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }
            // Each variant block dismisses only the extra entities that variant created.
            if (calloutType == 3)
            {
                if (Person_02.Exists())
                {
                    Person_02.Dismiss();
                }
                if (Person_03.Exists())
                {
                    Person_03.Dismiss();
                }
            }
            if (calloutType == 2)
            {
                if (Person_02.Exists())
                {
                    Person_02.Dismiss();
                }
                if (Person_03.Exists())
                {
                    Person_03.Dismiss();
                }
                if (Vehicle_02.Exists())
                {
                    Vehicle_02.Dismiss();
                }
            }

            Game.DisplayHelp("Callout ended.");
        }

        public void StartEscortTask_01()
        {
            // Runs as a fiber so the chase variant's delay can sleep without stalling Process.
            GameFiber.StartNew(delegate ()
            {
                state = EEscort2State.Investigating;
                SuspectBlip1.IsRouteEnabled = false;
                // The guard drives to the destination at speed 20, stopping behind other vehicles;
                // EvadeAttack later replaces this with a faster task.
                Person_01.Tasks.DriveToPosition(location, 20, VehicleDrivingFlags.StopBeforeVehicles);
                // A translucent light-blue area blip at the destination, with its own route,
                // replaces the route to the guard.
                SearchArea = new Blip(location, 20);
                SearchArea.Alpha = 0.5f;
                SearchArea.Scale = 30;
                SearchArea.Color = Color.LightBlue;
                SearchArea.EnableRoute(Color.LightBlue);
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Update~w~", "Escort the evidence van to its destination.");
                if (calloutType == 2)
                {
                    GameFiber.StartNew(delegate ()
                    {
                        // The chase begins between 6 and just under 18 seconds after the escort
                        // starts, because Next excludes its upper bound.
                        int sleeperTime = new Random().Next(6000, 18000);
                        GameFiber.Sleep(sleeperTime);
                        if (state == EEscort2State.Failed)
                        {
                            return;
                        }
                        // The parked chase car is teleported to a street point near a spot 600
                        // units from the player. Its driver then chases the guard, and the
                        // passenger, armed with a micro SMG, fights the guard.
                        Vehicle_02.Position = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(600f));
                        Person_02.Tasks.ChaseWithGroundVehicle(Person_01);
                        Person_02.RelationshipGroup = "Hostiles";
                        Person_03.RelationshipGroup = "Hostiles";
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_03.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 500, true);
                        Person_03.Tasks.FightAgainst(Person_01);
                        // Making the Hostiles group hate COP and PLAYER turns the attackers on
                        // police and the player as well as the guard.
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    });
                }
            });
        }

        public void FixedAmbush()
        {
            GameFiber.StartNew(delegate ()
            {
                // Marked as soon as the fiber runs, so Process stops calling FixedAmbush.
                ambushStarted = 1;
                // The two peds wander for six seconds before they are armed and made hostile.
                Person_02.Tasks.Wander();
                Person_03.Tasks.Wander();
                GameFiber.Sleep(6000);
                if (state == EEscort2State.Failed)
                {
                    return;
                }
                Person_02.RelationshipGroup = "Hostiles";
                Person_03.RelationshipGroup = "Hostiles";
                Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                // Only Person_03 is given an explicit fight task; Person_02 is left to the
                // Hostiles relationship settings.
                Person_03.Tasks.FightAgainst(Person_01);
                Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
            });
        }

        public void FinishTask()
        {
            GameFiber.StartNew(delegate ()
            {
                // Arrived keeps Process from calling FinishTask again, since that check requires
                // Investigating.
                state = EEscort2State.Arrived;
                Vehicle_01.IsSirenOn = false;
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Update~w~", "Stay nearby and protect the transport vehicle for a moment.");
                // The guard must hold the destination for 15 seconds, and the death check in
                // Process can still end the callout during this wait.
                GameFiber.Sleep(15000);
                if (state != EEscort2State.Arrived) return;
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Update~w~", "Evidence successfully delivered. Return to patrol.");
                End();
            });
        }

        public void EvadeAttack()
        {
            GameFiber.StartNew(delegate ()
            {
                // Flagged first so Process does not start another EvadeAttack.
                ambushStarted = 1;
                Vehicle_01.IsSirenOn = true;
                // A new drive task to the same destination at speed 30, allowed to avoid vehicles
                // and go the wrong way, replaces the slower escort drive.
                Person_01.Tasks.DriveToPosition(location, 30f, VehicleDrivingFlags.FollowTraffic | VehicleDrivingFlags.YieldToCrossingPedestrians | VehicleDrivingFlags.AvoidVehicles | VehicleDrivingFlags.AllowGoingWrongWay);
            });
        }
    }
}

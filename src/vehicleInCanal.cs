/*
 * Runs a callout that places a crashed vehicle and its driver at a spot taken from one of two
 * fixed coordinate tables, then plays one random outcome once the player arrives.
 * OnBeforeCalloutDisplayed finds which of two reference points is closer to the player and draws a
 * random entry from that region's table into SpawnPoint. OnCalloutAccepted spawns the vehicle and
 * driver there with a routed blip. Process checks distance and pursuit status every tick, and End
 * releases the entities. The state field carries progress between these calls, moving from EnRoute
 * to OnScene and then to Investigating or Fleeing.
 */
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using LSPD_First_Response.Engine.Scripting.Entities;
using Rage;
using System.Drawing;
using System;
using static SelraNo.Callouts.VehicleInDitch;

namespace SelraNo.Callouts
{
    [CalloutInfo("VehicleInCanal", CalloutProbability.Medium)]
    public class VehicleInCanal : Callout
    {

        /// <summary>
        /// Read by Process on every tick and written by the fiber started on arrival, so both sides
        /// depend on the same value.
        /// </summary>
        private EVehicleInDitchState state;

        private Ped Person_01;
        /// <summary>
        /// Assigned only in the fleeing outcome; Process reads it only once state is Fleeing, which
        /// that same outcome sets just before creating the pursuit.
        /// </summary>
        private LHandle Pursuit;
        private Vehicle Vehicle_01;

        /// <summary>
        /// Set in OnBeforeCalloutDisplayed and read again in OnCalloutAccepted, so the offered spot
        /// and the spawned scene are the same place.
        /// </summary>
        private Vector3 SpawnPoint;

        private Blip tempBlip_01;

        private Persona Person_01_Persona;

        /// <summary>
        /// Spots used when region 0 is nearer; each entry pairs a position with a float, and only
        /// the position is used when spawning here.
        /// </summary>
        private CustomItem[] possibleLocations_01 = {
                new CustomItem(new Vector3(-68.2046f, -2699.91f, 2.44177f), 128.157f),
                new CustomItem(new Vector3(20.3717f, -2836.94f, 4.49439f), 318.921f),
                new CustomItem(new Vector3(-610.194f, -1604.55f, 26.9935f), 176.469f),
                new CustomItem(new Vector3(-1074.2f, -1606.22f, 4.28687f), 219.35f),
                new CustomItem(new Vector3(-1150.43f, -1260.48f, 1.94024f), 304.11f),
                new CustomItem(new Vector3(575.333f, -104.966f, 5.48954f), 282.477f),
                new CustomItem(new Vector3(613.015f, 168.398f, 3.66723f), 334.656f)

        };

        /// <summary>
        /// Spots used when region 1 is nearer. The last two entries are identical, so that spot is
        /// drawn with chance 2 in 27, while every other spot has 1 in 27.
        /// </summary>
        private CustomItem[] possibleLocations_02 = {
                new CustomItem(new Vector3(-661.389f, 1235.29f, 0.819639f), 314.244f),
                new CustomItem(new Vector3(-662.901f, 1010.42f, 0.840857f), 341.692f),
                new CustomItem(new Vector3(-751.675f, 820.913f, 0.904978f), 4.47593f),
                new CustomItem(new Vector3(-2144.08f, 4136.69f, 1.71987f), 214.759f),
                new CustomItem(new Vector3(-1972.88f, 4161.65f, 0.4836f), 352.11f),
                new CustomItem(new Vector3(-1842.07f, 4147.37f, 1.34902f), 2.02452f),
                new CustomItem(new Vector3(-1796.12f, 4717.28f, 1.1167f), 114.166f),
                new CustomItem(new Vector3(-1738.5f, 4647.18f, 2.65255f), 16.214f),
                new CustomItem(new Vector3(-1711.8f, 4603.68f, 1.63571f), 352.991f),
                new CustomItem(new Vector3(-1686.94f, 4588.26f, 2.7157f), 134.014f),
                new CustomItem(new Vector3(-1672.82f, 4577.88f, 1.83746f), 16.6646f),
                new CustomItem(new Vector3(-1625.52f, 4495.2f, 0.517639f), 312.835f),
                new CustomItem(new Vector3(-1528.45f, 4309.26f, 0.377305f), 194.885f),
                new CustomItem(new Vector3(-1493.12f, 4225.11f, 3.28364f), 50.1624f),
                new CustomItem(new Vector3(-1467.8f, 4179.39f, 3.02458f), 141.964f),
                new CustomItem(new Vector3(-1414.32f, 4067.55f, 9.35034f), 42.3419f),
                new CustomItem(new Vector3(-1393.22f, 4005.21f, 11.8237f), 143.162f),
                new CustomItem(new Vector3(-1433.89f, 3991.49f, 6.46883f), 319.794f),
                new CustomItem(new Vector3(-1540.63f, 4021.22f, 0.264446f), 287.99f),
                new CustomItem(new Vector3(-1415.2f, 3964.39f, 9.45631f), 135.851f),
                new CustomItem(new Vector3(-1324.26f, 3870.11f, 19.2088f), 315.299f),
                new CustomItem(new Vector3(-1364.86f, 3881.59f, 14.7467f), 100.255f),
                new CustomItem(new Vector3(-1392.51f, 3894.61f, 10.8113f), 318.379f),
                new CustomItem(new Vector3(-1389.63f, 3870.67f, 10.8617f), 210.532f),
                new CustomItem(new Vector3(-1410.32f, 3815.36f, 11.3849f), 305.449f),
                new CustomItem(new Vector3(-1555.42f, 4674.56f, 0.373033f), 34.0964f),
                new CustomItem(new Vector3(-1555.42f, 4674.56f, 0.373033f), 34.0964f)
        };

        /// <summary>
        /// A new CustomItem built from the chosen table entry, so later use of it never touches the
        /// table.
        /// </summary>
        private CustomItem position_Location;
        /// <summary>
        /// Starts at float.MaxValue so the first region measured always becomes the current best.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the local regions array; stays 0 unless region 1 is strictly closer.
        /// </summary>
        private int nearestRegion = 0;

        /// <summary>
        /// Picks the spot before the callout is offered: the region whose reference point is
        /// nearest in straight-line distance, then a uniformly random entry from that region's
        /// table.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 playerPosition = Game.LocalPlayer.Character.Position;

            Tuple<string, Vector3>[] regions = {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25f)),
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f))
            };

            // Strict less-than keeps the earlier region on a tie. Example: a player at (600,
            // -1800, 25) is about 80 units from the first point and thousands from the second, so
            // nearestRegion stays 0.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(playerPosition, regions[i].Item2);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }


            string name = regions[nearestRegion].Item1;
            Vector3 compare = regions[nearestRegion].Item2;

            // Big spaz out because each city has diff possible locations

            if (nearestRegion == 0)
            {
                Random randomLocation = new Random();

                // Next(Length) returns 0 to Length - 1, here 0 to 6, so the index always falls
                // inside the table.
                CustomItem position = possibleLocations_01[randomLocation.Next(possibleLocations_01.Length)];

                position_Location = new CustomItem(position.position, position.value);
            }
            else if (nearestRegion == 1)
            {
                Random randomLocation = new Random();

                CustomItem position = possibleLocations_02[randomLocation.Next(possibleLocations_02.Length)];

                position_Location = new CustomItem(position.position, position.value);
            }

            // The two branches above cover both possible region indexes, so position_Location is
            // set by this point.
            SpawnPoint = position_Location.position;

            // 45 is the radius of the area blip shown while the player decides; the 150 check asks
            // LSPDFR not to offer the callout when the player is already that close to the spot.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage = "Vehicle In Ditch";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_TRAFFIC_ALERT IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Builds the scene. If the vehicle or the driver fails to appear it returns false at once,
        /// before the owner name, state and blip are set.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Traffic Accident~w~", "911 caller reports vehicle in ditch, respond ~r~code 3.~w~");

            // The model name comes from the shared picker; no heading is passed, so the vehicle is
            // created at the spot only.
            Vehicle_01 = new Vehicle(GetUsableVehicle(), SpawnPoint);
            Vehicle_01.IsPersistent = true;
            if (!Vehicle_01.Exists()) return false;

            // The ped is created two units to the vehicle's left and then warped into seat -1, the
            // driver seat; BlockPermanentEvents stops it reacting to the world on its own, so only
            // the tasks given later move it.
            Person_01 = new Ped(Vehicle_01.GetOffsetPositionRight(-2));
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            Person_01.WarpIntoVehicle(Vehicle_01, -1);
            if (!Person_01.Exists()) return false;
            // Registering the driver's full name as the vehicle owner makes an owner check on the
            // car name the person in it.
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);

            state = EVehicleInDitchState.EnRoute;

            // The yellow blip with a route guides the player in; the route is switched off when
            // the arrival fiber starts.
            tempBlip_01 = Vehicle_01.AttachBlip();
            tempBlip_01.Color = Color.Yellow;
            tempBlip_01.IsRouteEnabled = true;

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Runs every tick after acceptance. Switching state away from EnRoute before starting the
        /// fiber keeps later ticks from launching a second one.
        /// </summary>
        public override void Process()
        {
            base.Process();

            // Ped spawns in vehicle and remains there until player gets closer then beings normal day-to-day interactions.
            if (state == EVehicleInDitchState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Vehicle_01) <= 20f)
            {
                state = EVehicleInDitchState.OnScene;

                StartTrafficStopBackupRequest_01();
            }

            // Chance for driver to flee once person sees LSPD, if they flee, then ends the call
            if (state == EVehicleInDitchState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                // Reached only in the fleeing outcome, once LSPDFR reports the pursuit as no
                // longer running.
                End();

            }

            // The end-call key from settings ends the callout whatever the current state.
            if (Game.IsKeyDown(SelraNo.Settings.EndCall))
            {
                End();
            }

        }

        /// <summary>
        /// base.End runs first, then each entity is checked with Exists before it is touched;
        /// Dismiss hands the ped and vehicle back to the game rather than deleting them, while the
        /// blip is deleted outright.
        /// </summary>
        public override void End()
        {
            base.End();
            if (Person_01.Exists()) { Person_01.Dismiss(); }
            if (Vehicle_01.Exists()) { Vehicle_01.Dismiss(); }
            if (tempBlip_01.Exists()) { tempBlip_01.Delete(); }


            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Runs the arrival outcome on its own GameFiber so the WaitForCompletion calls can pause
        /// here without stalling Process. Next(1, 20) yields 1 to 19: 1 flee, 2 and 6 firearm
        /// attack, 3 melee attack, 4 drive off, 5 drunk walk, 7 to 14 death (8 in 19) and 15 to 19
        /// conversation (5 in 19).
        /// </summary>
        public void StartTrafficStopBackupRequest_01()
        {
            GameFiber.StartNew(delegate
            {
                Game.DisplayHelp("Vehicle located. Render aid and assist in cleaning the scene.");
                state = EVehicleInDitchState.Investigating;
                // The player is already within 20 units here, so the route is no longer needed.
                tempBlip_01.IsRouteEnabled = false;

                int randomInteraction = new Random().Next(1, 20);

                if (randomInteraction == 1)
                {
                    state = EVehicleInDitchState.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);

                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }

                // Person will attack you with a random firearm
                else if (randomInteraction == 2)
                {
                    // WaitForCompletion holds this fiber until the ped is out, so the weapon and
                    // fight task apply to a ped on foot.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();

                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);

                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }

                // Person will attack you with a random melee weapon
                else if (randomInteraction == 3)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();

                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);

                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }

                // Person will drive away in car towards a random direction
                else if (randomInteraction == 4)
                {
                    // Speed 140 with a raw driving-flags value; the ped stays in the vehicle and
                    // state stays Investigating.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 140f, (VehicleDrivingFlags)262710);
                }

                // Person will get out of vehicle and "drunk walk" after
                else if (randomInteraction == 5)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();
                    // The drunk walk clip loops as a secondary task and holds its last frame.
                    Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1.0f, AnimationFlags.Loop | AnimationFlags.StayInEndFrame | AnimationFlags.SecondaryTask);

                }

                // Person will get out of vehicle, arm themselves with a random firearm and chase the player
                else if (randomInteraction == 6)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }

                // Person dies from the crash
                else if (randomInteraction > 6 && randomInteraction < 15)
                {

                    // Setting health to 0 kills the driver on arrival; as in every outcome except
                    // fleeing, the call then stays open until the end-call key is pressed.
                    Person_01.Health = 0;
                }

                // Person will get out of vehicle and talk to the player
                else
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.None).WaitForCompletion();
                    Person_01.Face(Game.LocalPlayer.Character);

                    // Next(1, 11) yields 1 to 10, and 10 falls through to the final else.
                    int quote = new Random().Next(1, 11);
                    if (quote == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Omg, that was awesome!", 10000);
                    }
                    else if (quote == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I swerves to avoid the kangaroo officer!", 10000);
                    }
                    else if (quote == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I need to go to a hospital ASAP.", 10000);
                    }
                    else if (quote == 4)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Who called you? I dont need your help.", 10000);
                    }
                    else if (quote == 5)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~This is going to cost a fortune!", 10000);
                    }
                    else if (quote == 6)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Please tow the car and get me a taxi officer.", 10000);
                    }
                    else if (quote == 7)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Noooo! I knew I shouldnt have trusted that used car dealership.", 10000);
                    }
                    else if (quote == 8)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I may be a tad drunk officer, whoops!", 10000);
                    }
                    else if (quote == 9)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I do not consent to your searching the vehicle.", 10000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I honestly am not sure how any of this happen officer.", 10000);
                    }


                    // Next(1, 18) yields 1 to 17; only 1 to 9 show an observation, so 8 of the 17
                    // rolls show none.
                    int randomNotification = new Random().Next(1, 18);
                    if (randomNotification == 1)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~o~dishonest ~w~and ~o~nervous.");
                    }
                    else if (randomNotification == 2)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~has some ~y~wounds ~w~to their arms and may need medical attention.");
                    }
                    else if (randomNotification == 3)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks like they are ~y~under the influence of some substance.");
                    }
                    else if (randomNotification == 4)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks like they are having ~y~withdrawals.");
                    }
                    else if (randomNotification == 5)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~has a ~o~large object ~w~in their pocket.");
                    }
                    else if (randomNotification == 6)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~is ~r~nervously reaching toward their pocket.");
                    }
                    else if (randomNotification == 7)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~is ~g~calm ~w~and seems ~g~honest.");
                    }
                    else if (randomNotification == 8)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~g~Bus driver ~w~seems ~o~nervous ~w~and ~o~dishonest.");
                    }
                    else if (randomNotification == 9)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~g~Bus driver ~w~seems ~o~nervous ~w~is emanating a ~y~strong odor.");
                    }

                    // Next(1, 5) yields 1 to 4, and each of those values appends one item to the
                    // ped's searchPed metadata string.
                    int randomPedSearch = new Random().Next(1, 5);
                    if (randomPedSearch == 1)
                    {
                        Person_01.Metadata.searchPed += "~y~Scale";
                    }
                    else if (randomPedSearch == 2)
                    {
                        Person_01.Metadata.searchPed += "~y~Empty baggies";
                    }
                    else if (randomPedSearch == 3)
                    {
                        Person_01.Metadata.searchPed += "~y~Wads of cash";
                    }
                    else if (randomPedSearch == 4)
                    {
                        Person_01.Metadata.searchPed += "~r~Knife";
                    }
                    else if (randomPedSearch == 5)
                    {
                        Person_01.Metadata.searchPed += "~r~Stolen wallet";
                    }
                    else if (randomPedSearch == 6)
                    {
                        Person_01.Metadata.searchPed += "~y~Wads of cash";
                    }
                    else if (randomPedSearch == 7)
                    {
                        Person_01.Metadata.searchPed += "~r~Stolen ID";
                    }
                    else if (randomPedSearch == 8)
                    {
                        Person_01.Metadata.searchPed += "~y~Wads of cash";
                    }
                }
            });

        }

    }
}

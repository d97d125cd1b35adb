/*
 * Offers a transit-assistance callout to the player as an LSPDFR callout. Before it is shown, it
 * finds which of four region anchors is closest to the player and picks a random bus or coach spot
 * from that region's table. Once accepted, it spawns the vehicle, a driver and a second ped, and
 * Process then drives a state machine every tick. In one variant a random confrontation plays out
 * when the player arrives. In the other the player talks to both peds, and a random event follows.
 * The shared state field and the two spoken-to flags are written by background GameFibers and read
 * by Process, and End releases whatever entities and blips still exist.
 */
using System;
using System.Drawing;
using Rage;
using Rage.Native;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using LSPD_First_Response.Engine.Scripting.Entities;


namespace SelraNo.Callouts
{
    /// <summary>
    /// The callout is registered with LSPDFR under this name and medium probability, and LSPDFR
    /// calls OnBeforeCalloutDisplayed, OnCalloutAccepted, Process and End in that order of
    /// lifecycle.
    /// </summary>
    [CalloutInfo("TransitAssistance", CalloutProbability.Medium)]
    public class TransitAssistance : Callout
    {
        /// <summary>
        /// Current step of the scene; every branch in Process is gated on it, so moving it forward
        /// is what stops a step from firing again on the next tick.
        /// </summary>
        private ETransitAssistanceState state;
        /// <summary>
        /// The driver, spawned beside the vehicle and used as the reference point for every
        /// distance check in Process.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// The second ped, spawned next to the driver; it is the one added to the pursuit in the
        /// fleeing outcomes.
        /// </summary>
        private Ped Person_02;
        private Vehicle Vehicle_01;
        /// <summary>
        /// Only assigned in the two pursuit outcomes; Process checks it only while state is
        /// Fleeing.
        /// </summary>
        LHandle Pursuit;
        /// <summary>
        /// Position, model name and heading copied from the chosen CustomItem, later used to spawn
        /// the vehicle on acceptance.
        /// </summary>
        private Vector3 location;
        private string vehicleName;
        private float vehicleHeading;
        private Persona Person_01_Persona;
        /// <summary>
        /// Starts at float.MaxValue so the first region checked always becomes the nearest, after
        /// which only strictly smaller distances replace it.
        /// </summary>
        float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the region tuple array; 0 to 3 selects possibleLocations_01 to _04.
        /// </summary>
        int nearestRegion = 0;
        /// <summary>
        /// 1 runs the on-arrival confrontation path in Process, 2 runs the talk-then-random-event
        /// path.
        /// </summary>
        int calloutType = 0;
        /// <summary>
        /// Set to 1 at the start of each conversation fiber so holding or repeating the action key
        /// cannot start a second conversation with the same ped.
        /// </summary>
        int Person_01_SpokenTo = 0;
        int Person_02_SpokenTo = 0;
        //============================================ Los Santos South Speedway
        CustomItem[] possibleLocations_01 = new CustomItem[]
        { 
            new CustomItem("bus", new Vector3(-146.683f, -1981.4f, 22.7742f), 1.96686f), 
            new CustomItem("bus", new Vector3(-154.09f, -2036.54f, 22.7003f), 345.427f), 
            new CustomItem("bus", new Vector3(-304.276f, -1503.36f, 29.6644f), 42.2677f), 
            new CustomItem("bus", new Vector3(883.927f, -2087.88f, 30.4754f), 264.008f), 
            new CustomItem("bus", new Vector3(942.094f, -2043.4f, 30.0193f), 356.576f), 
            new CustomItem("bus", new Vector3(1202.73f, -1763.13f, 39.411f), 235.34f), 
            new CustomItem("bus", new Vector3(1196.4f, -1066.49f, 41.4091f), 32.5777f), 
            new CustomItem("bus", new Vector3(1207.04f, -716.073f, 59.3747f), 7.0833f), 
            new CustomItem("bus", new Vector3(1179.57f, -458.823f, 66.3146f), 166.192f), 
            new CustomItem("bus", new Vector3(1149.63f, -767.982f, 57.5184f), 270.572f), 
            new CustomItem("bus", new Vector3(1184.18f, -698.045f, 60.1715f), 189.518f), 
            new CustomItem("bus", new Vector3(1186.54f, -260.987f, 68.9997f), 48.605f), 
            new CustomItem("bus", new Vector3(445.838f, -288.195f, 49.0442f), 67.6578f), 
            new CustomItem("bus", new Vector3(133.3f, -889.11f, 30.2673f), 159.941f), 
            new CustomItem("bus", new Vector3(-164.215f, -1384.08f, 30.0314f), 123.151f), 
            new CustomItem("bus", new Vector3(-2.5788f, -1648.25f, 29.1606f), 230.621f), 
            new CustomItem("bus", new Vector3(467.576f, -635.676f, 28.4965f), 174.742f), 
            new CustomItem("bus", new Vector3(394.682f, -646.064f, 28.497f), 178.667f), 
            new CustomItem("bus", new Vector3(-266.025f, -613.056f, 33.2999f), 90.3812f), 
        };
        //============================================ North West Los Santos
        CustomItem[] possibleLocations_02 = new CustomItem[]
        { 
            new CustomItem("bus", new Vector3(-1172.5f, -1511.76f, 4.23668f), 125.973f), 
            new CustomItem("bus", new Vector3(-971.273f, -1539.34f, 5.01166f), 290.12f), 
            new CustomItem("bus", new Vector3(-1119.67f, -1183.77f, 2.15188f), 305.305f), 
            new CustomItem("bus", new Vector3(-1279.35f, -409.307f, 35.0754f), 214.219f), 
            new CustomItem("bus", new Vector3(-1144.18f, -419.124f, 36.02f), 278.606f), 
            new CustomItem("bus", new Vector3(-601.403f, 252.203f, 81.9754f), 264.339f), 
            new CustomItem("bus", new Vector3(-460.211f, 226.567f, 83.161f), 270.476f), 
            new CustomItem("bus", new Vector3(-312.894f, 131.994f, 67.5301f), 88.4422f), 
            new CustomItem("bus", new Vector3(384.062f, 221.362f, 102.931f), 157.976f), 
            new CustomItem("bus", new Vector3(390.163f, 112.8f, 102.093f), 249.423f), 
            new CustomItem("bus", new Vector3(719.345f, -21.1716f, 83.174f), 237.271f), 
            new CustomItem("bus", new Vector3(-953.439f, -501.372f, 36.7865f), 118.449f), 
        };
        //============================================ East San Andreas
        CustomItem[] possibleLocations_03 = new CustomItem[]
        { 
            new CustomItem("coach", new Vector3(1023.21f, 2698.66f, 39.3944f), 86.6659f), 
            new CustomItem("coach", new Vector3(1038.75f, 2680.04f, 39.3115f), 269.576f), 
            new CustomItem("coach", new Vector3(-962.519f, 2099.61f, 113.434f), 24.9597f), 
            new CustomItem("coach", new Vector3(1384.19f, 3573.43f, 34.936f), 290.035f), 
            new CustomItem("coach", new Vector3(1481.9f, 3583.38f, 35.3187f), 209.638f), 
            new CustomItem("coach", new Vector3(2437.83f, 3969.11f, 36.6f), 325.02f), 
            new CustomItem("coach", new Vector3(2513.01f, 4120.36f, 38.4838f), 334.622f), 
            new CustomItem("coach", new Vector3(2800.67f, 4468.65f, 47.8001f), 16.3123f), 
            new CustomItem("coach", new Vector3(1791.9f, 4580.98f, 36.9105f), 96.2101f), 
            new CustomItem("coach", new Vector3(1674.48f, 4857.67f, 41.9939f), 8.47998f), 
            new CustomItem("coach", new Vector3(1690.98f, 4685.21f, 42.9384f), 176.096f), 
            new CustomItem("coach", new Vector3(1648.48f, 6418.59f, 28.6544f), 73.2281f),
            new CustomItem("coach", new Vector3(-2534.28f, 2341.78f, 33.055f), 212.718f), 
            new CustomItem("coach", new Vector3(2569.15f, 476.668f, 108.524f), 180.305f), 
            new CustomItem("coach", new Vector3(2566.31f, 388.301f, 108.458f), 178.168f), 
        };
        //============================================ North West San Andreas
        CustomItem[] possibleLocations_04 = new CustomItem[]
        { 
            new CustomItem("coach", new Vector3(1462.85f, 6473.16f, 21.316f), 73.2995f), 
            new CustomItem("coach", new Vector3(180.372f, 6571.55f, 31.8399f), 113.054f), 
            new CustomItem("coach", new Vector3(51.7519f, 6453.04f, 31.2895f), 132.779f), 
            new CustomItem("coach", new Vector3(-17.9816f, 6342.13f, 31.2561f), 314.158f), 
            new CustomItem("coach", new Vector3(-236.22f, 6307.18f, 31.2904f), 134.759f), 
            new CustomItem("coach", new Vector3(-443.812f, 6037.14f, 31.3357f), 131.579f), 
            new CustomItem("coach", new Vector3(-1824.03f, 4703.47f, 57.0407f), 134.841f), 
            new CustomItem("coach", new Vector3(-1950.41f, 4577.09f, 57.0608f), 133.882f), 
            new CustomItem("coach", new Vector3(-2229.59f, 4320.77f, 48.546f), 153.025f), 
            new CustomItem("coach", new Vector3(-2224.96f, 4236.54f, 46.8225f), 331.938f), 
            new CustomItem("coach", new Vector3(-2492.63f, 2323.13f, 32.7018f), 76.1497f), 
        };
        //============================================ Create custom objects to store names, positions and values
        public class CustomItem
        {   // store name, position and value
            /// <summary>
            /// In the location tables name is the vehicle model to spawn, position the spawn point
            /// and value the vehicle heading in degrees.
            /// </summary>
            public string name; public Vector3 position; public float value;
            public CustomItem(string n, Vector3 pos, float val)
            {
                name = n; position = pos; value = val;
            }
        }
        //============================================ Randomly choose a melee weapon
        private static Random _random = new Random();
        /// <summary>
        /// Returns one name from the melee list, picked with the shared static _random.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] playerMeleeWeapons = new string[]
            {   // weapons array
                "weapon_dagger",
                "weapon_bat",
                "weapon_bottle",
                "weapon_crowbar",
                "weapon_hammer",
                "weapon_knife",
                "weapon_machete",
                "weapon_switchblade",
                "weapon_nightstick",
                "weapon_stungun",
            };
            // Next(0, Length) yields 0 to Length-1, so with ten entries the index is 0 to 9 and
            // always valid.
            int index = _random.Next(0, playerMeleeWeapons.Length);
            return playerMeleeWeapons[index];
        }
        //============================================ Randomly choose a weapon
        public static string GetRandomWeapon()
        {
            // Returns one firearm name for the outcomes where peds arm themselves against the
            // player.
            string[] playerWeapons = new string[]
            {   // weapons array
                "weapon_combatpistol",
                "weapon_pistol",
                "weapon_pistol50",
                "weapon_marksmanpistol",
                "weapon_doubleaction",
                "weapon_microsmg",
                "weapon_stungun",
                "weapon_pumpshotgun",
                "weapon_musket",
                "weapon_dbshotgun",
                "weapon_compactrifle",
                "weapon_tacticalrifle",
                "weapon_mg",
            };
            // Same bounds rule as the melee picker: thirteen entries give an index of 0 to 12.
            int index = _random.Next(0, playerWeapons.Length);
            return playerWeapons[index];
        }
        //============================================ Where the callout is created and calculations are made before it is shown to player
        private static Random randomLocation = new Random();
        /// <summary>
        /// Picks the spawn point before the callout is offered, from the table belonging to the
        /// region nearest the player, and sets up the blip, the distance check, the scanner audio
        /// and the message.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            // player position
            Vector3 playerPos = Game.LocalPlayer.Character.Position;
            // create a tuple store different areas
            var coordinatesToCheck = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25f)), // Los Santos South Speedway
                Tuple.Create("North West Los Santos", new Vector3(-1075.36f, 264.51f, 63.62f)), // North West Los Santos
                Tuple.Create("East San Andreas", new Vector3(2274.27f, 3004.57f, 45.53f)), // Middle/ Upper East Side
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f)), // Far North West
            };
            // loop to go through each tuple
            for (int i = 0; i < coordinatesToCheck.Length; i++)
            {
                // Item1 is the region label and Item2 the anchor position used for the distance
                // comparison.
                var region = coordinatesToCheck[i];
                float distance = Vector3.Distance(playerPos, region.Item2);   // get the distance between the player and the tuple coordinate
                // Strict less-than means that on an exact tie the earlier region keeps the pick.
                // For a player at (600, -1800, 25), the first anchor is about 80 units away and
                // the others are much farther, so nearestRegion stays 0 and a bus spot is chosen.
                if (distance < distancePicked)
                {
                    distancePicked = distance;  // if new Tuple coordinate is less distance that old one save that one
                    nearestRegion = i;  // save index of the nearest Tuple
                }
            }

            // pick random data from nearest region
                string regionName = coordinatesToCheck[nearestRegion].Item1;
                Vector3 regionCoords = coordinatesToCheck[nearestRegion].Item2;

            // Each branch copies one random entry of its region's table; Next(Length) gives 0 to
            // Length-1, so for the 19-entry first table the index is 0 to 18.
            if (nearestRegion == 0)
            {
                CustomItem item = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = item.position;
                vehicleName = item.name;
                vehicleHeading = item.value;
            }
            else if (nearestRegion == 1)
            {
                CustomItem item = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = item.position;
                vehicleName = item.name;
                vehicleHeading = item.value;
            }
            else if (nearestRegion == 2)
            {
                CustomItem item = possibleLocations_03[new Random().Next(possibleLocations_03.Length)];
                location = item.position;
                vehicleName = item.name;
                vehicleHeading = item.value;
            }
            else if (nearestRegion == 3)
            {
                CustomItem item = possibleLocations_04[new Random().Next(possibleLocations_04.Length)];
                location = item.position;
                vehicleName = item.name;
                vehicleHeading = item.value;
            }

            // SpawnPoint, not location, is what OnCalloutAccepted and the blip and distance check
            // use, so it has to be set before those calls.
            SpawnPoint = location;
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f); // Creates a callout radius.
            AddMinimumDistanceCheck(150f, SpawnPoint); // Creates a distance check so the callout isn't close by.
            // Set the text for the CalloutMessage property of the Callout class (inherited).
            //==============================================================================
            CalloutMessage = "Transit Assistance";
            //==============================================================================
            // Play an LSPDFR scanner audio in the location of the call.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT POSSIBLE_DISTURBANCE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            // Set the TextUI position to the same SpawnPoint as the area blip so both point at the
            // chosen spot.
            CalloutPosition = SpawnPoint; // Attach the game's TextUI to the position of the call.
            // The result of the base class decides whether the callout is actually offered.
            return base.OnBeforeCalloutDisplayed();
            
        }
        //============================================ Where everything starts after the player accepts the callout
        public override bool OnCalloutAccepted()
        {
            // On callout accepted the briefing starts in-game.
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Transit Assistance~w~", "Public transport bus driver in need of assistance.");
            // Overwritten further down by the random pick between 1 and 2.
            calloutType = 1;
            // Spawn the vehicle of this callout at the position we previously indicated with the spawnpoint location.
            Vehicle_01 = new Vehicle(vehicleName, SpawnPoint, vehicleHeading)
            {
                IsPersistent = true
            };

            // Finds the vehicle's right side at a distance of 4 meters, then spawn the driver there.
            Person_01 = new Ped(Settings.BusDriverPed[Settings.rnd.Next(Settings.BusDriverPed.Count)], Vehicle_01.GetOffsetPositionRight(4), 20);
            // Persistence keeps the game from cleaning the ped up while the player is driving
            // there; End dismisses it again.
            Person_01.IsPersistent = true; // Make the ped stay there until we need to remove them.
            // Without this the peds could wander off or react to traffic before the scripted
            // outcome starts.
            Person_01.BlockPermanentEvents = true; // Keeps the ped from reacting to world events on its own.

            // Spawn the person next to the driver.
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(1.4f, 0.2f, 0f)));
            // Person_02 is created without a model argument, so its model is chosen by the game.
            Person_02.IsPersistent = true; // Make the ped stay there until we need to remove them.
            Person_02.BlockPermanentEvents = true; // Keeps the ped from reacting to world events on its own.

            // Make both peds face toward each other
            Person_01.Face(Person_02);
            // Both Face calls run before any scripted task, so the peds start the scene turned
            // toward each other.
            Person_02.Face(Person_01);

            // Make sure everything exists correctly. If they do, then create the Blip for each ped.
            if (Person_01.Exists() == false) return false;
            if (Person_02.Exists() == false) return false;
            if (Vehicle_01.Exists() == false) return false; 

            // EnRoute is the state the arrival checks in Process wait for.
            state = ETransitAssistanceState.EnRoute;
            // The amazing blip thing.
            tempBlip_01 = Person_01.AttachBlip();
            // Only the driver's blip carries a GPS route; the second ped's blip is shown without
            // one.
            tempBlip_01.Color = Color.Green;
            tempBlip_01.IsRouteEnabled = true;

            tempBlip_02 = Person_02.AttachBlip();
            tempBlip_02.Color = Color.Yellow;
            tempBlip_02.IsRouteEnabled = false;

            // Next(1, 3) returns 1 or 2, giving each callout type an even chance.
            int rnd_01 = new Random().Next(1, 3);
            if (rnd_01 == 1)
            {
                calloutType = 1;
            }
            else
            {
                calloutType = 2;
            }

            // The driver's persona full name is set as the vehicle's owner, so the bus is
            // registered to the driver's identity.
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            {
                Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);
            }

            // Returns the base class's result once spawning, blips and the type pick are done.
            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Both blips are deleted in End, and tempBlip_02 is also deleted when a pursuit starts.
        /// </summary>
        Blip tempBlip_01, tempBlip_02;   // Temporary blip for the person.
        /// <summary>
        /// Written in OnBeforeCalloutDisplayed and read in OnCalloutAccepted to place the vehicle.
        /// </summary>
        Vector3 SpawnPoint;

        //============================================ All the magic happens here. All calls must end
        // This function/method gets called every game tick while the callout is running.
        public override void Process()
        {
            // Runs LSPDFR's own per-tick callout handling before this callout's checks.
            base.Process();


            // Type 1 has a single arrival trigger; after StartPatrolRequest_01 the outcome is left
            // to the spawned fiber.
            if (calloutType == 1)
            {
                // Gating on EnRoute makes this fire on one tick only, because state moves to
                // OnScene inside the block.
                if (state == ETransitAssistanceState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 30f)
                {
                    state = ETransitAssistanceState.OnScene;
                    tempBlip_01.IsRouteEnabled = false;
                    // Starts the random outcome in its own fiber, so the tick that calls it
                    // returns at once.
                    StartPatrolRequest_01();
                }
            }
            else if (calloutType == 2)
            {
                // The trigger radius for type 2 is 35 instead of 30, and it moves state to
                // Arrived, which unlocks the talk checks below.
                if (state == ETransitAssistanceState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 35f)
                {
                    state = ETransitAssistanceState.Arrived;
                    Person_01.Face(Game.LocalPlayer.Character);
                    // Loop plus UpperBodyOnly keeps the driver waving while still able to turn.
                    Person_01.Tasks.PlayAnimation("anim@amb@waving@female", "ground_wave", 1, AnimationFlags.Loop | AnimationFlags.UpperBodyOnly);
                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                    // The prompt text names Y, but the key actually read is Settings.ActionKey.
                    Game.DisplayHelp("Press ~y~Y~w~ to interact with the subject.");
                }

                // The player must be within 1 unit of the driver and pressing the action key on
                // the same tick; the spoken flag stops a second conversation.
                if (Game.IsKeyDown(Settings.ActionKey) && state == ETransitAssistanceState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1f && Person_01_SpokenTo == 0)
                {
                    TalkToPerson_01();
                }

                // Same rule for the second ped; both conversations can run in their own fibers at
                // once.
                if (Game.IsKeyDown(Settings.ActionKey) && state == ETransitAssistanceState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_02) <= 1f && Person_02_SpokenTo == 0)
                {
                    TalkToPerson_02();
                }

                // Investigating is only reached on this path once both conversations have
                // finished.
                if (state == ETransitAssistanceState.Investigating)
                {
                    // RandomEvent_01 moves state to Result, which keeps Process from starting it
                    // again on later ticks.
                    RandomEvent_01();
                }
            }
            

            // Only the pursuit outcomes set Fleeing. When LSPDFR reports that the pursuit has
            // ended, the callout ends too.
            if (state == ETransitAssistanceState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // The end key is checked on every tick whatever the state, so the player can close the
            // callout at any step.
            if (Game.IsKeyDown(Settings.EndCall)) // When the end call key is pressed.
            {
                End(); // Then end the callout.
            }
        }

        //============================================ Called when the Callout ends
        // This fires after the call ends but before we dismiss and remove the driver and vehicle peds.
        public override void End()
        {
            // Base cleanup runs first, then each entity is released only if it still exists, since
            // peds may already have died or been removed during the scene.
            base.End();

            // Dismiss releases the persistence set on spawn so the game can clean the ped up
            // later.
            if (Person_01.Exists()) { Person_01.Dismiss(); } // Dismiss the bus driver, free from the game.
            if (Person_02.Exists()) { Person_02.Dismiss(); } // Dismiss the Suspect, free from the game.
            if (Vehicle_01.Exists()) { Vehicle_01.Dismiss(); } // Dismiss the Vehicle, free from the game.
            // tempBlip_02 may already have been deleted when a pursuit started, hence the Exists
            // check.
            if (tempBlip_01.Exists()) { tempBlip_01.Delete(); } // Removes blip from map for whatever reason.
            if (tempBlip_02.Exists()) { tempBlip_02.Delete(); } // Removes blip from map for whatever reason.

            // Shown on every end, whether from the end key or a finished pursuit.
            Game.DisplayHelp("Callout ended.");
        }
        //============================================ Who will start fights with each other and run away    
        public void StartPatrolRequest_01()
        {
            // Runs in a fiber so the weapon and task setup does not block the Process tick that
            // triggered it.
            GameFiber.StartNew(delegate
            {
                // Next(1, 9) returns 1 to 8. Values 1 to 7 each pick a scripted outcome and 8
                // falls to the final else, so each outcome has a one-in-eight chance.
                int customer_Attack = new Random().Next(1, 9);

                // Both peds join the Hostiles group, get random firearms and attack the player.
                if (customer_Attack == 1)
                {
                    state = ETransitAssistanceState.Investigating;

                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";

                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    // Making Hostiles hate both COP and PLAYER keeps the attackers hostile toward
                    // police units as well as the player.
                    Game.SetRelationshipBetweenRelationshipGroups(
                            "Hostiles",
                            "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups(
                        "Hostiles",
                        "PLAYER", Relationship.Hate);
                }
                else if (customer_Attack == 2)
                {
                    // The driver is killed and the second ped flees.
                    state = ETransitAssistanceState.Investigating;  // this is so the player can get info on call
                    Person_01.Health = 0;
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (customer_Attack == 3)
                {
                    // Fleeing makes Process end the callout once this pursuit stops running.
                    state = ETransitAssistanceState.Fleeing;
                    Person_01.Health = 0;
                    if (tempBlip_02.Exists()) { tempBlip_02.Delete(); }   // the need for backup is no longer needed
                    // The pursuit is created, made active for the player and then given Person_02
                    // as its suspect.
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (customer_Attack == 4)
                {
                    // Both peds are killed.
                    state = ETransitAssistanceState.Investigating;

                    Person_01.Health = 0;
                    Person_02.Health = 0;
                }
                else if (customer_Attack == 5)
                {
                    // The driver fights unarmed while the second ped gets a random melee weapon.
                    state = ETransitAssistanceState.Investigating;
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if (customer_Attack == 6)
                {
                    // The driver is armed with a stun gun and attacks while the second ped tries
                    // to flee.
                    state = ETransitAssistanceState.Investigating;
                    Person_01.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (customer_Attack == 7)
                {
                    // The second ped is killed and the driver is left with a pistol; the subtitle
                    // and a random observation set up the investigation.
                    state = ETransitAssistanceState.Investigating;  // this is so the player can get info on call
                    Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    Person_01.Tasks.PutHandsUp(-1, Person_02);
                    Person_02.Health = 0;
                    
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~He was coming right for me! He had a knife!", 6000);
                    // Next(1, 4) returns 1 to 3; 1 and 2 pick the wound notes and 3 takes the
                    // final else.
                    int play = new Random().Next(1, 4);
                    {
                        if (play == 1) { Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Transit bus driver has major wounds to face and neck."); }
                        else if (play == 2) { Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Transit bus driver has minor wounds to right arm."); }
                        else { Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Transit bus driver has no visible wounds, story does not seem valid."); }

                    }

                }
                else
                { // nothing much happens, they just argue
                    // Value 8 ends up here: both peds brawl without weapons.
                    state = ETransitAssistanceState.Investigating;  // this is so the player can get info on call
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                }

            });
        }

        //============================================ What is the full conversation and action by which person
        public void TalkToPerson_01()
        {
            // Runs the driver's lines in a fiber because GameFiber.Sleep would otherwise stall the
            // Process tick.
            GameFiber.StartNew(delegate
            {
                // Set before anything else so the next tick's key check in Process already sees
                // the conversation as started.
                Person_01_SpokenTo = 1;
                // ClearImmediately stops the wave animation started on arrival, so the scenario
                // below can take over.
                Person_01.Tasks.ClearImmediately(); // Cancels any current task (walking, lookig, etc).
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_01.Face(Game.LocalPlayer.Character);

                // Next(1, 11) returns 1 to 10; 1 to 9 have their own lines and 10 takes the final
                // else.
                int conver = new Random().Next(1, 11);
                if (conver == 1)
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~Officer, this person needs to be removed ASAP.", 6000);
                    // The sleep matches the 6000 ms subtitle time, so the second line replaces the
                    // first only after it has been shown in full.
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~They have created a disturbance the entire time.", 6000);
                }
                else if (conver == 2)
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~Please remove this person from my bus.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~They have been causing problems all day.", 6000);
                }
                else if (conver == 3)
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~Please boot this person off the bus right now.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~They told my other passangers that they have a weapon.", 6000);
                }
                else if (conver == 4)
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~Officer, this person has been threatening my passangers.", 6000);
                }
                else if (conver == 5)
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~They cannot afford the ride and refuse to get off.", 6000);
                }
                else if (conver == 6)
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~Please get this person a taxi or a ride home that is not my bus.", 6000);
                }
                else if (conver == 7)
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~Sorry Officer, I think this person is having a mental breakdown.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~Please talk to them and let them know they cannot get back on.", 6000);
                }
                else if (conver == 8)
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~This person tried to sell drugs on my bus.", 6000);
                }
                else if (conver == 9)
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~For three hours this person has been threatening to stab me.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~I need them arrested.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~You need to remove this person off my bus asap.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Bus Driver: ~w~They said they are carrying a weapon and are not afraid to use it.", 6000);
                }

                // Shown after the last line, whichever branch ran.
                Game.DisplayHelp("This subject has nothing else to say.");

                // Whichever conversation fiber reaches this check after both flags are set moves
                // state to Investigating, which triggers RandomEvent_01 on the next Process tick.
                if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1)
                {
                    state = ETransitAssistanceState.Investigating;
                }
            });
        }
        //============================================ What is the full conversation with person 2
        public void TalkToPerson_02()
        {
            // Mirrors the driver's conversation for the second ped. It does not clear tasks first,
            // so the scenario is started over the ped's current task.
            GameFiber.StartNew(delegate
            {
                // Set at once for the same reason as the driver's flag: to block a repeated start
                // from the key check.
                Person_02_SpokenTo = 1;

                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_02.Face(Game.LocalPlayer.Character);
                // Next(1, 11) gives 1 to 10, and each of those values has its own branch.
                int conver = new Random().Next(1, 11);

                if (conver == 1)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I aint done nothing wrong and this asshole wants me off the bus.",6000);
                    // Waits out the first subtitle's 6000 ms before showing the follow-up line.
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer if you do not let me back on this bus I will riot.", 6000);
                }
                else if(conver == 2)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I am sorry. I am happy to leave.", 6000);
                }
                else if (conver == 3)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~This bus driver is lying and has threatened to shoot me right before you got here.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~He also told me he has an illegal firearm in his pocket.", 6000);
                }
                else if (conver == 4)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, ignore whatever they say. I am requesting a lawyer.", 6000);
                }
                else if (conver == 5)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Why would I need to get off the bus? Thats racist. I am calling my lawyer.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~If you put your hands on me, I will sue you.", 6000);
                }
                else if (conver == 6)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I will admit, I was wrong at first but then the bus driver snapped.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I think they may be impaired as they were screaming the entire ride.", 6000);
                }
                else if (conver == 7)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Please give me a taxi ride home, I need to get home ASAP.", 6000);
                }
                else if (conver == 8)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, the bus driver does not know what they are talking about.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I will remind you it is a crime to missuse 911", 6000);
                }
                else if (conver == 9)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Why did they even call the pigs? Dont you have some real crime to go solve?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I am the victim here.", 6000);
                }
                else if (conver == 10)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~If the bus driver does not shut up, I will come back and stab them.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I want to speak to a lawyer right now.", 6000);
                }

                // Shown after the last line, whichever branch ran.
                Game.DisplayHelp("This subject has nothing else to say.");

                // Same completion check as in the driver's conversation; either fiber may be the
                // one that advances the state.
                if(Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1)
                {
                    state = ETransitAssistanceState.Investigating;
                }

            });
        }
        //============================================ Random event that can happen after talking to both people
        public void RandomEvent_01()
        {
            // Runs once both conversations have ended. The first step in the fiber moves state off
            // Investigating.
            GameFiber.StartNew(delegate
            {
                state = ETransitAssistanceState.Result;
                // Clears the scenario tasks from the conversations, then waits 4 seconds before
                // rolling the event.
                Person_01.Tasks.Clear();
                Person_02.Tasks.Clear();
                GameFiber.Sleep(4000);

                // Next(1, 80) returns 1 to 79. Values 1, 2, 3, 5, 6 and 7 each pick an action, and
                // the other 73 values leave the scene as it is.
                int main_event = new Random().Next(1, 80);

                if (main_event == 1)
                {
                    
                    // Same setup as the first outcome in StartPatrolRequest_01: both peds armed
                    // and hostile to the player and to police.
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";

                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Game.SetRelationshipBetweenRelationshipGroups(
                            "Hostiles",
                            "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups(
                        "Hostiles",
                        "PLAYER", Relationship.Hate);
                }
                else if (main_event == 2)
                {
                    // Only the second ped reacts; the driver stays where it is.
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (main_event == 3)
                {
                    // Starting a pursuit here sets Fleeing, so Process ends the callout when it
                    // finishes.
                    state = ETransitAssistanceState.Fleeing;
                    if (tempBlip_02.Exists()) { tempBlip_02.Delete(); }   // the need for backup is no longer needed
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (main_event == 5)
                {
                    // Driver unarmed against a second ped with a random melee weapon.
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if (main_event == 6)
                {
                    // Driver with a stun gun attacks while the second ped flees.
                    Person_01.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (main_event == 7)   // the subject turns on the player
                {
                    // Only the second ped is armed and attacks the player; the driver keeps no
                    // task after the clear above.
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else
                {
                    // nothing else happens
                }
            });
        }
        }
}

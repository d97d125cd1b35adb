/*
 * Runs a randomly chosen patrol operation as an LSPD First Response callout. Before it is shown,
 * it finds which of two region anchors is closer to the player, draws a location and an operation
 * code from that region's table, and announces it. On acceptance it spawns a wandering ped at the
 * location, shows the dispatch briefing for that code, and routes the player to a search-area
 * blip. Process then moves the shared state field forward: arriving within 100 units starts a
 * fiber that posts instructions, keeps the player's car and removes the blip, after which the
 * action key behind that car toggles a bike or ATV. The end key, or a pursuit that stops while
 * fleeing, calls End to clean up.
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
    /// Registers the class with LSPD First Response under this name, at a low chance of being
    /// offered.
    /// </summary>
    [CalloutInfo("DepartmentOperation", CalloutProbability.Low)]
    public class DepartmentOperation : Callout
    {
        /// <summary>
        /// One generator shared by every instance and by the static pickers below, so quick calls
        /// do not get repeated values from fresh time-based seeds.
        /// </summary>
        private static Random _random = new Random();
        /// <summary>
        /// Progress marker read by Process each tick and written both there and inside the fiber
        /// started on arrival; the order EnRoute, OnScene, Investigating is what gates each step.
        /// </summary>
        private EDepartmentOperationState state;
        /// <summary>
        /// Ped spawned at the spawn point on acceptance; End dismisses it if it still exists.
        /// </summary>
        private Ped Suspect_01;
        /// <summary>
        /// Handle checked in Process only while the state is Fleeing, to end the callout once that
        /// pursuit stops running.
        /// </summary>
        private LHandle Pursuit;
        static Random randomLocation = new Random();
        /// <summary>
        /// Copy of the chosen location that every later distance check, blip and scanner call uses.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// Route blip created on acceptance and deleted either when the on-scene fiber runs or in
        /// End, whichever comes first.
        /// </summary>
        private Blip SearchArea;
        private Vector3 location;
        /// <summary>
        /// Operation code copied from the chosen table entry; it selects the briefing text, the
        /// on-scene text and whether an ATV or a bicycle is spawned, and any value without its own
        /// branch (such as 0) falls to the open-container text.
        /// </summary>
        private int calloutType;
        private Persona Person_01_Persona;
        /// <summary>
        /// Car captured on arrival that serves as the anchor for the spawn key and the spawn
        /// position.
        /// </summary>
        private Vehicle playerVehicle;
        /// <summary>
        /// Bike or ATV spawned by SpawnMissionVehicle; it is deleted when toggled off or in End.
        /// </summary>
        private Vehicle Vehicle_01;

        /// <summary>
        /// Toggle flag: false means the next key press spawns a vehicle, and true means it deletes
        /// the current one.
        /// </summary>
        private bool vehicleSpawned;

        /// <summary>
        /// Pairs a map position with the operation code that becomes calloutType when the entry is
        /// drawn.
        /// </summary>
        public class CustomItem
{
    public Vector3 position;
    public int value;

    public CustomItem(Vector3 pos, int val)
    {
        position = pos;
        value = val;
    }
}

        /// <summary>
        /// Smallest anchor distance found so far; starting at float.MaxValue makes the first anchor
        /// win the first comparison.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the regions array of OnBeforeCalloutDisplayed; 0 selects possibleLocations_01
        /// and 1 selects possibleLocations_02.
        /// </summary>
        private int nearestRegion = 0;
        
        /// <summary>
        /// Candidate locations used when anchor 0 is nearest. Every entry is equally likely, so a
        /// position listed under several codes can start any of those operations.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[]
        {
            new CustomItem(new Vector3(-177.5830f, -1623.7400f, 33.3657f), 0),
            new CustomItem(new Vector3(-67.3126f, -1753.4800f, 29.4033f), 0),
            new CustomItem(new Vector3(75.0220f, -1901.3100f, 21.5716f), 0),
            new CustomItem(new Vector3(338.1410f, -2042.5500f, 21.2637f), 0),
            new CustomItem(new Vector3(437.1760f, -1844.2000f, 27.8157f), 0),

            new CustomItem(new Vector3(-177.5830f, -1623.7400f, 33.3657f), 2),
            new CustomItem(new Vector3(-67.3126f, -1753.4800f, 29.4033f), 2),
            new CustomItem(new Vector3(75.0220f, -1901.3100f, 21.5716f), 2),
            new CustomItem(new Vector3(338.1410f, -2042.5500f, 21.2637f), 2),
            new CustomItem(new Vector3(437.1760f, -1844.2000f, 27.8157f), 2),
            
            new CustomItem(new Vector3(-177.5830f, -1623.7400f, 33.3657f), 4),
            new CustomItem(new Vector3(-67.3126f, -1753.4800f, 29.4033f), 4),
            new CustomItem(new Vector3(75.0220f, -1901.3100f, 21.5716f), 4),
            new CustomItem(new Vector3(338.1410f, -2042.5500f, 21.2637f), 4),
            new CustomItem(new Vector3(437.1760f, -1844.2000f, 27.8157f), 4),
            
            new CustomItem(new Vector3(-1256.4600f, -1754.1100f, 2.65931f), 3),
            
            new CustomItem(new Vector3(-1624.9300f, -1008.0900f, 13.1166f), 9),
            new CustomItem(new Vector3(-1113.6800f, -1674.8100f, 4.24855f), 9),
            new CustomItem(new Vector3(-1105.5300f, -2679.3300f, 13.9445f), 9),
            new CustomItem(new Vector3(1071.1400f, -561.6560f, 57.6847f), 9),
            
            new CustomItem(new Vector3(-182.162f, -1805.89f, 2.02840f), 10),
            new CustomItem(new Vector3(650.1710f, -1534.5400f, 9.70984f), 10),
            new CustomItem(new Vector3(15.4421f, -153.4810f, 55.9858f), 10),
            
            new CustomItem(new Vector3(-977.4570f, 325.5850f, 70.5936f), 4),
            new CustomItem(new Vector3(-1627.3100f, 219.4930f, 60.5498f), 4),
            new CustomItem(new Vector3(-1627.3100f, 219.4930f, 60.5498f), 9),
            
            new CustomItem(new Vector3(74.8150f, -1249.2800f, 29.2926f), 5),

        };
        
        /// <summary>
        /// Candidate locations used when anchor 1 is nearest, drawn the same way as the first
        /// table.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem(new Vector3(-423.3770f, 1155.8000f, 325.8560f), 9),
            new CustomItem(new Vector3(-2817.4300f, 3117.7500f, 9.43717f), 6),
            new CustomItem(new Vector3(-2110.9700f, 2679.5300f, 2.39534f), 6),
            new CustomItem(new Vector3(-807.7350f, 2871.8600f, 24.4675f), 6),
            new CustomItem(new Vector3(-356.4060f, 4006.6600f, 48.4303f), 6),
            new CustomItem(new Vector3(-510.3230f, 4364.5700f, 67.4909f), 6),
            new CustomItem(new Vector3(-951.2340f, 4357.9000f, 12.2481f), 8),
            new CustomItem(new Vector3(-951.2340f, 4357.9000f, 12.2481f), 6),
            new CustomItem(new Vector3(1315.4500f, 4313.2100f, 38.1153f), 8),
            new CustomItem(new Vector3(1315.4500f, 4313.2100f, 38.1153f), 8),
            new CustomItem(new Vector3(-2911.6500f, -21.9329f, 5.66431f), 7),
            new CustomItem(new Vector3(-2911.6500f, -21.9329f, 5.66431f), 3),
            new CustomItem(new Vector3(-1586.6400f, 5204.3300f, 3.99643f), 8),
            new CustomItem(new Vector3(-850.9350f, 5779.6900f, 3.78479f), 3),
            new CustomItem(new Vector3(-850.9350f, 5779.6900f, 3.78479f), 7),
            new CustomItem(new Vector3(-643.0970f, 6201.9400f, 3.28397f), 8),
            new CustomItem(new Vector3(-643.0970f, 6201.9400f, 3.28397f), 3),
            new CustomItem(new Vector3(-643.0970f, 6201.9400f, 3.28397f), 7),
            new CustomItem(new Vector3(-643.0970f, 6201.9400f, 3.28397f), 4),
            new CustomItem(new Vector3(-405.9860f, 6458.7800f, 3.36259f), 8),
            new CustomItem(new Vector3(-405.9860f, 6458.7800f, 3.36259f), 3),
            new CustomItem(new Vector3(-405.9860f, 6458.7800f, 3.36259f), 7),
            new CustomItem(new Vector3(-405.9860f, 6458.7800f, 3.36259f), 4),
            new CustomItem(new Vector3(1208.4900f, 6581.4000f, 2.9082f), 7),
            new CustomItem(new Vector3(1208.4900f, 6581.4000f, 2.9082f), 3),
            new CustomItem(new Vector3(721.8030f, 4176.3100f, 40.7088f), 3),
            new CustomItem(new Vector3(1403.0400f, 721.7030f, 78.2143f), 1),
            new CustomItem(new Vector3(1850.3500f, 3747.7500f, 33.0818f), 1),
            new CustomItem(new Vector3(2512.9900f, 4119.6100f, 38.4009f), 1),
        };

    /// <summary>
    /// Returns a random vehicle model name from the list below, every entry equally likely; a name
    /// that appears twice is drawn twice as often.
    /// </summary>
    public static string GetUsableVehicle()
        {
            string[] vehicleModels = new string[]
            {
                "prairie",
                "rhapsody",
                "cogcabrio",
                "f620",
                "felon2",
                "sentinel",
                "rubble",
                "elegy2",
                "double",
                "faggio",
                "bati2",
                "bagger",
                "sanchez",
                "blade",
                "chino",
                "dominator",
                "dominator3",
                "faction",
                "sentinel",
                "sabregt",
                "stalion",
                "rancherxl",
                "baller2",
                "granger",
                "gresley",
                "mesa",
                "seminole2",
                "seminole",
                "emperor2",
                "primo",
                "stanier",
                "rentalbus",
                "tourbus",
                "trash",
                "banshee",
                "alpha",
                "blista2",
                "blista3",
                "buffalo3",
                "comet5",
                "elegy2",
                "elegy",
                "flashgt",
                "gb200",
                "kuruma",
                "schlagen",
                "sugoi",
                "futo2",
                "euros",
                "remus",
                "sultan3",
                "cheetah2",
                "stromberg",
                "adder",
                "banshee2",
                "sultanrs",
                "xa21",
                "tractor2",
                "sadler",
                "glendale",
                "bison3",
                "camper",
                "journey",
                "minivan",
                "speedo2"
             };
            
            int randomIndex = _random.Next(0, vehicleModels.Length); // generates a random index between 0 and the length of the array
            // The upper bound of Next is exclusive, so with 65 names the index runs from 0 to 64
            // and always lands inside the array.
            string randomVehicle = vehicleModels[randomIndex];
            
            return randomVehicle;
        }

        /// <summary>
        /// Returns one weapon name from the list, every entry equally likely, using the shared
        /// generator.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons = new string[]
            {
                "weapon_combatpistol",
                "weapon_pistol",    
                "weapon_pistol50",  
                "weapon_marksmanpistol", 
                "weapon_doubleaction",
                "weapon_microsmg",
                "weapon_machete",
                "weapon_switchblade",
                "weapon_nightstick",
                "weapon_stungun",
                "weapon_pumpshotgun",
                "weapon_musket",
                "weapon_dbshotgun",
                "weapon_compactrifle",
                "weapon_tacticalrifle",
                "weapon_mg",
            };

            // Next(0, 16) gives 0 to 15, which matches the 16 entries.
            int randomIndex = _random.Next(0, weapons.Length);
            string randomWeapons = weapons[randomIndex];
            
            return randomWeapons;
        }

        /// <summary>
        /// Same pattern as GetRandomWeapon but limited to close-range weapons; the 10 entries give
        /// indices 0 to 9.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] meleeWeapons = new string[]
            {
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
            
            int randomIndex = _random.Next(0, meleeWeapons.Length);
            string randomMeleeWeapon = meleeWeapons[randomIndex];
            
            return randomMeleeWeapon;
        }
        
        /// <summary>
        /// Picks the region, location and operation before the callout is offered, and sets up the
        /// preview blip, distance check and scanner audio that the game uses to present it.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {

            // The player's position is read once, so both anchor distances are measured from the
            // same point.
            Vector3 PlayerPos = Game.LocalPlayer.Character.Position;
            // Each tuple pairs a display name with the anchor point that the player's distance is
            // measured against; the index of the closer anchor decides which location table is
            // used.
            Tuple<string, Vector3>[] regions = 
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f, -542.9680f, 40.1534f)),
                Tuple.Create("North West San Andreas", new Vector3(226.2540f, 2294.7700f, 80.2983f)),
            };
            
            for (int i = 0; i < regions.Length; i++)
            {
                float distanceToRegion = Vector3.Distance(PlayerPos, regions[i].Item2);
                // A strict less-than keeps the earlier index on a tie. For example, a player at
                // (0, -500, 40) is about 71 units from anchor 0 and about 2800 from anchor 1, so
                // nearestRegion stays 0.
                if (distanceToRegion < distancePicked)
                {
                    distancePicked = distanceToRegion;
                    nearestRegion = i;
                }
            }
            string nearestRegionName = regions[nearestRegion].Item1;
            Vector3 nearestRegionPosition = regions[nearestRegion].Item2;

            // Only indices 0 and 1 exist, so one of these two branches always sets location and
            // calloutType.
            if (nearestRegion == 0)
            {
                // Next(n) returns 0 to n-1, so every table entry can be chosen, including the
                // last.
                CustomItem item = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];

                location = item.position;
                calloutType = item.value;
            }
            else if (nearestRegion == 1)
            {
                CustomItem item2 = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                
                location = item2.position;
                calloutType = item2.value;
            }
            
            // SpawnPoint is used from here on; location is only the value carried out of the
            // branch above.
            SpawnPoint = location;
            // Shows a 45-unit area on the map while the callout is being offered.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // Prevents the callout from being offered when the player is already within 150 units
            // of the point.
            AddMinimumDistanceCheck(150f, SpawnPoint);
            this.CalloutMessage = "Department Operation";
            this.CalloutPosition = SpawnPoint;
            
            // The scanner phrase is a space-separated sequence of audio names, played as if
            // reported at the spawn point.
            LSPD_First_Response.Mod.API.Functions.PlayScannerAudioUsingPosition("INSERT_04" + " " + "ATTENTION_ALL_UNITS" + " " + "WE_HAVE_GOT" + " " + "POSSIBLE_DISTURBANCE" + " " + "REMAIN_IN_THE_AREA" + " " + "IN_OR_ON_POSITION" + " " + "OUTRO_03", SpawnPoint);
            // The base result decides whether the callout is actually displayed, so it is passed
            // straight back.
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Spawns the ped, briefs the player on the chosen operation and sets the route; returning
        /// the base result lets the API accept or reject the callout.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            // Persistent keeps the game from cleaning the ped up while the player drives over, and
            // BlockPermanentEvents stops it reacting to world events on its own.
            Suspect_01 = new Ped(SpawnPoint)
            {
                IsPersistent = true,
                BlockPermanentEvents = true
            };
            
            // The blip is placed relative to this ped, so it stays tied to where the ped was
            // spawned.
            Suspect_01.Tasks.Wander();

            // Each code gets its own briefing text; these branches must stay in step with the
            // codes in both location tables and with the branches in
            // StartTrafficStopBackupRequest_01.
            if (calloutType == 1)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "A department wide operation has been launched on motorists riding without a helmet. Head to the location to begin your patrol.");
            }
            
            else if (calloutType == 2)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Gang activity crackdown operation has been initiated. Patrol the area and search for gang members assembling in gorups of 3 or more.");
            }
            
            else if (calloutType == 3)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Campfires have been banned due to risk of wildfires. Patrol the area and crackdown on any individuals with active fires.");
            }
            else if (calloutType == 4) 
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Due to a number of complaints, an initiative to crackdown on pets not on a leash has been launched by the department. Head to the indicated location.");
            }
            
            else if (calloutType == 5)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "A department wide operation has been launched on renmoving the homeless. Head to the location and search for subjects camping out.");
            }
            
            else if (calloutType == 6) 
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "The indicated area is closed to the public. Head to the location and patrol the area.");
            }
            
            else if (calloutType == 7)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "A local beach in the area has been closed to the public. Head to the location and patrol the area.");
            }
            
            else if (calloutType == 8)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "A department wide operation has been launched against illegal fishing. Head to the location and search for subjects fishing.");
            }
            
            else if (calloutType == 9)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "A department wide operation to increase bike patrols has been activated. Head to the location and begin bike patrol.");
            }
            
            else if (calloutType == 10)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "A department wide operation to close the Los Santos sewer to the public has been activated. Patrol the sewers and ticket or arrest those not abiding by the mandate.");
            }
            
            else
            {
                // Reached for code 0 and any other code without a branch above.
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "A department wide operation has been launched on open container use. Head to the location and search for open container use.");
            }
            
            // Setting EnRoute here arms the arrival check in Process; until then Process changes
            // nothing except through the end key.
            state = EDepartmentOperationState.EnRoute;
            // The circle is centred 50 units from the ped along its own X axis rather than on the
            // ped, so the exact spot stays inside a wider area instead of being marked directly.
            SearchArea = new Blip(Suspect_01.GetOffsetPosition(new Vector3(50f, 0f, 0f)), 20f);
            {
                // Half transparency and a large scale make the blip a broad search zone;
                // EnableRoute adds the yellow GPS route to it.
                SearchArea.Alpha = 0.5f;
                SearchArea.Scale = 180f;
                SearchArea.Color = Color.Yellow;
                SearchArea.EnableRoute(Color.Yellow);
            }
            
            return base.OnCalloutAccepted();
        }
        /// <summary>
        /// Runs every tick and moves the callout between states; each check depends on the state
        /// set by the earlier steps.
        /// </summary>
        public override void Process()
        {
            // The base call runs the API's own per-tick handling before this callout's checks.
            base.Process();
            // Arrival is counted within 100 units of the spawn point, measured from the player's
            // ped, not the blip centre.
            if (state == EDepartmentOperationState.EnRoute && Game.LocalPlayer.Character.DistanceTo(SpawnPoint) <= 100f)
            {
                // The state leaves EnRoute before the fiber starts, so the next tick cannot start
                // a second fiber while the first one is still pending.
                state = EDepartmentOperationState.OnScene;
                StartTrafficStopBackupRequest_01();
            }
            // The spawn key works only after the fiber has set Investigating and captured a car,
            // while the player is on foot and within 3 units of a point 3 units behind the car
            // along its heading.
            if (Game.IsKeyDown(Settings.ActionKey) && state == EDepartmentOperationState.Investigating && Game.LocalPlayer.Character.IsOnFoot && playerVehicle.Exists() && Game.LocalPlayer.Character.DistanceTo(playerVehicle.GetOffsetPositionFront(-3)) <= 3)
            {
                
                SpawnMissionVehicle();
            }
            
            // Ends the callout once a pursuit started in the Fleeing state is no longer running.
            if (state == EDepartmentOperationState.Fleeing && !LSPD_First_Response.Mod.API.Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            // The end key works in any state, including before arrival.
            if (Game.IsKeyDown(Settings.EndCall))
            {

                End();
            }
        }
        
        /// <summary>
        /// Hands the callout back to the API and then removes what it created; each Exists check
        /// skips anything already gone.
        /// </summary>
        public override void End()
        {
            base.End();
            
            if (Suspect_01.Exists())
            {
                // Dismiss hands the ped back to the game to clean up, rather than removing it at
                // once as the vehicle and blip are removed.
                Suspect_01.Dismiss();
            }
            if (Vehicle_01.Exists())
            {
                Vehicle_01.Delete();
            }
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }
            Game.DisplayHelp("Callout ended.");
            
            
        }
        
        /// <summary>
        /// Runs the on-scene step in its own game fiber: sets Investigating, shows the instructions
        /// for the code, captures the player's car and removes the route blip.
        /// </summary>
        public void StartTrafficStopBackupRequest_01()
        {
            GameFiber.StartNew(delegate
            {
                // This is set inside the fiber, so the spawn key in Process stays inactive until
                // the fiber has run.
                state = EDepartmentOperationState.Investigating;
                
                // On-scene instructions follow the same code-to-branch mapping as the briefing in
                // OnCalloutAccepted.
                if (calloutType == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Search for motorcyclists riding without a helmet. Conduct traffic stops, ticket subjects, and make an arrest if needed.");
                }
                
                else if (calloutType == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Patrol the area and breakup any groups of 3 or more for suspicion of gang activity. Ticket or arrest individuals if needed. ");
                }
                
                else if (calloutType == 3)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Patrol the general area and Ticket or arrest anyone with an active campfire.");
                }
                
                else if (calloutType == 4)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Patrol the area for pets not on a leash. Ticket their owners.");
                }
                else if (calloutType == 5)
                {
                    // Two notifications are posted one after the other, so the player sees both
                    // parts.
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Patrol the area for any suspected homeless who are camping out in the area.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Ask them to leave and ticket or arrest them if needed.");
                }
                
                else if (calloutType == 6)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Patrol the area for anyone out and about. Instruct them to leave and ticket or arrest them if needed.");
                }
                
                else if (calloutType == 7)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Patrol the beach, search for anyone out and about. Ask them to leave, ticket, or arrest them if needed.");
                }
                
                else if (calloutType == 8)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "This area is closed for fishing, search for anyone fishing. Ticket or arrest individuals not abiding by the county mandate.");
                }
                
                else if (calloutType == 9)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Park your vehicle and deploy a police bicycle. Perform a police bike patrol around the area.");
                }
                
                else if (calloutType == 10)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Patrol the sewers and ticket or arrest those not abiding by the county mandate.");
                }
                
                else
                {
                    // Default branch for code 0 and any code without its own branch, again split
                    // into two notifications.
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Search for anyone drinking alcohol in public. Suspects will often try to hide their alcohol with a paper bag.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Department Operation~w~", "Ticket or arrest anyone with a open container.");
                }
                
                // This takes whatever vehicle the player is in on arrival, or the one last used,
                // which is used as the anchor for spawning. Making it persistent keeps the car
                // from despawning while the player is away on the bike.
                playerVehicle = Game.LocalPlayer.Character.CurrentVehicle ?? Game.LocalPlayer.Character.LastVehicle;
                // The Exists check covers the case where the player has neither a current vehicle
                // nor a last vehicle.
                if (playerVehicle.Exists())
                {
                    playerVehicle.IsPersistent = true;
                }
                // The help text names the configured keys, so it stays correct if Settings changes
                // them.
                Game.DisplayHelp("Press ~y~" + Settings.ActionKey.ToString() + " ~w~at the back of your vehicle to spawn a police bike / atv. Press ~y~" + Settings.EndCall.ToString() + "~w~ to END the callout. Using Stop The Ped may be required for this callout.");

                // The route is no longer needed once the player is on scene, so the blip is
                // removed here.
                if (SearchArea.Exists())
                {
                    SearchArea.Delete();
                }
            });
        }
        
        /// <summary>
        /// Toggles the operation vehicle: the first press spawns one behind the player's car, the
        /// next press deletes it, and so on.
        /// </summary>
        public void SpawnMissionVehicle()
        {
            // Runs in a new fiber, so spawning the model does not hold up the Process tick that
            // called this method.
            GameFiber.StartNew(delegate
            {
                if (vehicleSpawned)
                {
                    if (Vehicle_01.Exists())
                    {
                        Vehicle_01.Delete();
                    }
                    // The flag is cleared even if the vehicle had already disappeared, so the next
                    // press always spawns a new one.
                    vehicleSpawned = false;
                    Game.DisplayHelp("Vehicle deleted.");
                }
                else
                {
                    // Codes 6 and 7 get the ATV model; every other code gets the bicycle model.
                    if (calloutType == 6 || calloutType == 7)
                    {
                        // Spawned 4 units behind the player's car with heading 0, and made
                        // persistent so it stays in the world until it is toggled off or End
                        // deletes it.
                        Vehicle_01 = new Vehicle("blazer2", playerVehicle.GetOffsetPositionFront(-4), 0f)
                        {
                            IsPersistent = true
                        };
                        Game.DisplayHelp("ATV Spawned.");
                    }
                    else
                    {
                        Vehicle_01 = new Vehicle("scorcher", playerVehicle.GetOffsetPositionFront(-4), 0f)
                        {
                            IsPersistent = true
                        };
                        Game.DisplayHelp("Bicycle Spawned.");
                    }
                    // Set only after the vehicle is created, so the next key press takes the
                    // delete branch.
                    vehicleSpawned = true;
                }
            });
        }
    }
}

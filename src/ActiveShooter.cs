/*
 * Runs an "Active Shooter" callout: it picks a scene near the player, spawns one or two peds
 * there, and once the player arrives it randomly picks how they behave. OnBeforeCalloutDisplayed
 * finds the nearer of two region anchors and takes a random point from that region's list as
 * SpawnPoint. OnCalloutAccepted spawns the peds, chooses calloutType and draws a routed search
 * blip. Process then polls each tick: in the EnRoute state it switches to OnScene within 80 units
 * and starts a background fiber that runs the scenario. The fiber writes state, Pursuit and ped
 * tasks that Process and End also read, and End raises calloutEnded so the fiber stops after its
 * sleep.
 */
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using System;
using System.Drawing;

namespace SelraNo.Callouts
{
    [CalloutInfo("ActiveShooter", CalloutProbability.High)]
    public class ActiveShooter : Callout
    {

        #region Fields
        /// <summary>
        /// Drives Process: EnRoute after acceptance, OnScene once the player is close, then
        /// Investigating or Fleeing as set by the event fiber; Process only acts further on
        /// Fleeing.
        /// </summary>
        private EActiveShooterState state;
        private Ped Person_01;
        /// <summary>
        /// Only created when calloutType is 1; in the one-perp case it stays unassigned.
        /// </summary>
        private Ped Person_02;
        /// <summary>
        /// Assigned only in the fleeing branches of the event fiber, right after state becomes
        /// Fleeing, which is the only state in which Process reads it.
        /// </summary>
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        /// <summary>
        /// Static, so every callout instance shares this generator for weapon picks.
        /// </summary>
        private static Random _random = new Random();
        private static Random randomLocation = new Random();
        /// <summary>
        /// 0 means a single perp and 1 means two; set in OnCalloutAccepted and read by the event
        /// fiber to choose which scenario table to roll.
        /// </summary>
        private int calloutType = 0;
        /// <summary>
        /// Starts at float.MaxValue so the first region's distance always counts as nearer and
        /// becomes the running minimum.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the regions array built in OnBeforeCalloutDisplayed; 0 selects
        /// possibleLocations_01 and 1 selects possibleLocations_02.
        /// </summary>
        private int nearestRegion = 0;
        /// <summary>
        /// Set by End and checked by the event fiber after its 8 second sleep, so that branch stops
        /// touching the peds once the callout has ended.
        /// </summary>
        private bool calloutEnded = false;
        /// <summary>
        /// Returns one of 13 weapon names with equal chance, for GiveNewWeapon in the scenarios.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons = {
                "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction",
                "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun",
                "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg"
            };
            // Next's upper bound is exclusive, so the index runs 0 to 12 and never leaves the
            // array.
            int randomIndex = _random.Next(0, weapons.Length);
            string selectedWeapon = weapons[randomIndex];
            return selectedWeapon;
        }
        /// <summary>
        /// Radius blip marking the area to search; routed during EnRoute, unrouted on scene,
        /// deleted on a flee or in End.
        /// </summary>
        private Blip SearchArea;
        #endregion

        /// <summary>
        /// Candidate spawn points used when the player is nearest the first region anchor (index
        /// 0).
        /// </summary>
        private CustomItem[] possibleLocations_01 =
        {
            #region Location 01
            new CustomItem(new Vector3(-252.0170f, -2028.9200f, 29.9460f)),
            new CustomItem(new Vector3(-243.9690f, -1930.1300f, 27.7548f)),
            new CustomItem(new Vector3(-408.3460f, -1897.2400f, 27.7507f)),
            new CustomItem(new Vector3(-366.8090f, -2019.4700f, 29.9464f)),
            new CustomItem(new Vector3(-136.6330f, -1977.9400f, 22.8044f)),
            new CustomItem(new Vector3(-255.4940f, -1884.2100f, 27.7476f)),
            new CustomItem(new Vector3(54.6629f, -1570.1200f, 29.4610f)),
            new CustomItem(new Vector3(88.6466f, -1400.9500f, 29.1452f)),
            new CustomItem(new Vector3(119.2410f, -1288.4000f, 28.2656f)),
            new CustomItem(new Vector3(305.7910f, -1441.3900f, 29.8012f)),
            new CustomItem(new Vector3(-308.5750f, -612.8550f, 33.5561f)),
            new CustomItem(new Vector3(-557.5940f, -628.4590f, 34.6764f)),
            new CustomItem(new Vector3(-490.1620f, -690.7410f, 33.2120f)),
            new CustomItem(new Vector3(294.8340f, -583.7470f, 43.1668f)),
            new CustomItem(new Vector3(396.0970f, -365.9670f, 46.8156f)),
            new CustomItem(new Vector3(989.5590f, 127.8710f, 80.9896f)),
            new CustomItem(new Vector3(1088.9800f, -545.1090f, 57.1352f)),
            new CustomItem(new Vector3(1019.5600f, -680.9210f, 56.1830f)),
            new CustomItem(new Vector3(1159.5600f, -720.1620f, 56.8567f)),
            new CustomItem(new Vector3(-258.2260f, -1575.5400f, 31.8955f)),
            new CustomItem(new Vector3(348.8390f, -2062.6400f, 21.0634f)),
            new CustomItem(new Vector3(376.8670f, -2029.7600f, 22.1478f)),
            new CustomItem(new Vector3(-1256.4200f, -1480.7000f, 4.34367f)),
            new CustomItem(new Vector3(-1364.0100f, -1205.1900f, 4.45158f)),
            new CustomItem(new Vector3(-1280.4400f, -1155.0500f, 5.87149f)),
            new CustomItem(new Vector3(-1867.6500f, -351.4220f, 49.2219f)),
            new CustomItem(new Vector3(-1904.3500f, -295.5060f, 49.0759f)),
            new CustomItem(new Vector3(-431.2040f, 1139.4400f, 325.9040f)),
            new CustomItem(new Vector3(-457.0330f, 1082.5700f, 327.6820f)),
            new CustomItem(new Vector3(-412.8540f, 1080.4900f, 327.6810f)),
            new CustomItem(new Vector3(-405.7330f, 1112.8800f, 325.8450f)),
            new CustomItem(new Vector3(703.1070f, 557.1440f, 129.0450f)),
            new CustomItem(new Vector3(610.5810f, 483.7040f, 143.0440f)),
            new CustomItem(new Vector3(631.8400f, 535.9280f, 133.4410f)),
            new CustomItem(new Vector3(683.3580f, 584.2420f, 130.4610f)),
            new CustomItem(new Vector3(158.4440f, -978.5580f, 30.0881f)),
            new CustomItem(new Vector3(217.9800f, -904.2720f, 30.6914f)),
            #endregion
        };
        /// <summary>
        /// Candidate spawn points used when the player is nearest the second region anchor (index
        /// 1).
        /// </summary>
        private CustomItem[] possibleLocations_02 =
        {
            #region Location 02
            new CustomItem(new Vector3(257.1520f, 2607.7300f, 44.9571f)),
            new CustomItem(new Vector3(393.6230f, 2590.0100f, 43.5186f)),
            new CustomItem(new Vector3(363.4070f, 2566.2300f, 43.5141f)),
            new CustomItem(new Vector3(367.7660f, 2636.6300f, 44.4904f)),
            new CustomItem(new Vector3(329.5480f, 2623.4700f, 44.4900f)),
            new CustomItem(new Vector3(563.7790f, 2733.2800f, 42.0575f)),
            new CustomItem(new Vector3(633.4790f, 2744.1200f, 41.9467f)),
            new CustomItem(new Vector3(545.2470f, 2677.9400f, 42.1848f)),
            new CustomItem(new Vector3(1133.0600f, 2649.8000f, 37.9899f)),
            new CustomItem(new Vector3(1093.2600f, 2667.9600f, 38.0734f)),
            new CustomItem(new Vector3(1173.9200f, 2696.0300f, 37.9193f)),
            new CustomItem(new Vector3(1222.6700f, 2717.3700f, 38.0036f)),
            new CustomItem(new Vector3(1864.2100f, 2621.7000f, 45.6703f)),
            new CustomItem(new Vector3(2771.4300f, 1481.8000f, 24.5311f)),
            new CustomItem(new Vector3(1608.6400f, 3604.1800f, 35.1456f)),
            new CustomItem(new Vector3(1577.3600f, 3590.3800f, 35.3631f)),
            new CustomItem(new Vector3(2011.6000f, 3784.3900f, 32.1769f)),
            new CustomItem(new Vector3(1962.3000f, 3841.6000f, 31.9943f)),
            new CustomItem(new Vector3(94.5107f, 3733.2400f, 39.6961f)),
            new CustomItem(new Vector3(-1951.9900f, 3140.4700f, 32.8093f)),
            new CustomItem(new Vector3(-2121.1300f, 3259.8700f, 32.8014f)),
            new CustomItem(new Vector3(-1744.6400f, 3221.5700f, 32.6843f)),
            new CustomItem(new Vector3(-1843.1200f, 3281.0200f, 32.7826f)),
            new CustomItem(new Vector3(-683.3660f, 5781.9200f, 17.3301f)),
            new CustomItem(new Vector3(-6.1294300f, 6518.3800f, 31.2996f)),
            new CustomItem(new Vector3(1466.0400f, 6512.0700f, 20.6521f)),
            new CustomItem(new Vector3(1692.8000f, 6421.8500f, 32.6190f)),
            new CustomItem(new Vector3(1678.4500f, 4832.2400f, 41.9771f)),
            #endregion
        };
        /// <summary>
        /// The chosen point; it is copied into SpawnPoint, which the rest of the callout uses.
        /// </summary>
        private Vector3 location;
        /// <summary>
        /// Chooses where the callout happens before the player sees it: nearest region, then a
        /// random point in that region's list, then blip, distance check, message and scanner audio
        /// at that point.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {

            Vector3 playerLocation = Game.LocalPlayer.Character.Position;

            // Two anchor positions; only their distance to the player matters, and the name is
            // read into Region.
            Tuple<string, Vector3>[] regions = new Tuple<string, Vector3>[]
                {
                    new Tuple<string, Vector3>("South East Los Santos", new Vector3(-56.1201f, -542.9680f,  40.1534f)),
                    new Tuple<string, Vector3>("North West San Andreas", new Vector3(226.2540f, 2294.7700f,  80.2983f)),
                };

            // Keeps the smallest distance. Example: 800 units to the first anchor and 2500 to the
            // second leaves nearestRegion at 0, so a point from possibleLocations_01 is used.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(playerLocation, regions[i].Item2);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }
            string Region = regions[nearestRegion].Item1;
            Vector3 RegionLocation = regions[nearestRegion].Item2;

            if (nearestRegion == 0)
            {
                // Random Index To Generate Point
                CustomItem locationDisplay_01 = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                // A fresh Random picks any index from 0 to Length - 1, so every listed point has
                // the same chance.
                location = locationDisplay_01.position;
            }
            else if (nearestRegion == 1)
            {
                CustomItem locationDisplay_02 = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = locationDisplay_02.position;
            }

            // Every later step (blips, ped spawn, dispatch audio) works from SpawnPoint, not from
            // location.
            SpawnPoint = location;

            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 35f); // this just blips the area on the map before accepting the callout, most of the callouts use this
            AddMinimumDistanceCheck(150f, SpawnPoint); // Get a little closer before the callout will show up, good for checking peds when it shows up/etc.
            CalloutMessage = "Active Shooter"; // The callout message that shows up when you get the callout notification thing
            CalloutPosition = SpawnPoint; // This sets where on the map you will see the calloutmessage show up.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT CRIME_POSSIBLE_TERRORIST_ACTIVITY IN_OR_ON_POSITION OUTRO_03", SpawnPoint); // This Makes Dispatch Report Possible Terrorist Activity
            // The base result decides whether the callout is offered.
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Spawns the perps, picks one or two of them, and sets up the routed search blip;
        /// returning false rejects the acceptance.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Active Shooter~w~", "Reports of active shooter. Mass casualty event, respond code 3."); // custom notification

            //// Create Perps
            // Perp 01
            Person_01 = new Ped(SpawnPoint);
            // Persistence keeps the ped from being cleaned up by the game, and blocking permanent
            // events keeps ambient reactions from overriding the tasks set later.
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            // Determine Amount Of Perps
            int randomChceck = new Random().Next(1, 3);
            if (randomChceck == 1)
            {
                this.calloutType = 0;
            }
            else
            {
                this.calloutType = 1;

                // Perp 02
                Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(25.8f, 10.5f, 0)));
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
            }

            // Check If Created
            if (!Person_01.Exists()) return false;
            if (calloutType == 1)
            {
                if (!Person_02.Exists()) return false;
            }

            // Chnage Peds State
            state = EActiveShooterState.EnRoute;

            // Set The Search Area
            SearchArea = new Blip(Person_01.GetOffsetPosition(new Vector3(10, 0, 0)), 20f);
            SearchArea.Alpha = 0.5f;
            // Scale and alpha enlarge the circle and make it half transparent; the route draws a
            // GPS path from the player to it.
            SearchArea.Scale = 60f;
            SearchArea.Color = Color.Yellow;
            SearchArea.EnableRoute(Color.Yellow);

            // Accept The Callout
            return base.OnCalloutAccepted();
        }
        /// <summary>
        /// Called every tick while the callout runs; it moves the state forward and checks the end
        /// conditions.
        /// </summary>
        public override void Process()
        {
            base.Process();
            if (state == EActiveShooterState.EnRoute) // If We Are En Route
            {
                // Check Distance To The Scene
                if (Game.LocalPlayer.Character.DistanceTo(Person_01) <= 80f)
                {
                    state = EActiveShooterState.OnScene;
                    StartActiveShooterEvent_01(); // Start Our Callout
                }
            }
            if (state == EActiveShooterState.Fleeing) // If They Are Fleeing
            {
                // Once the pursuit created by the event fiber stops running (caught, lost or
                // ended), the callout ends.
                if (!Functions.IsPursuitStillRunning(Pursuit)) // End If Pursuit Ends
                {
                    End();
                }
            }
            // The configured end key lets the player end the callout at any state.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }
        /// <summary>
        /// Cleans up: flags the fiber, ends the callout, dismisses any existing perps, removes the
        /// blip and shows a help message.
        /// </summary>
        public override void End()
        {
            // Set before anything else so the sleeping scenario fiber sees it when it wakes.
            calloutEnded = true;
            base.End();

            // Dismiss Perps
            if (Person_01.Exists()) { Person_01.Dismiss(); }
            if (Person_02.Exists()) { Person_02.Dismiss(); }

            // Dismiss Search Area
            if (SearchArea.Exists()) { SearchArea.Delete(); }

            Rage.Game.DisplayHelp($"Callout ended.");
        }

        #region EventManager
        public void StartActiveShooterEvent_01()
        {
            // The scenario runs on its own GameFiber so its GameFiber.Sleep does not stall
            // Process.
            GameFiber.StartNew(delegate
            {
                #region CalloutBuildup
                // Request Backup
                Functions.RequestBackup(Person_01.Position, EBackupResponseType.Code3, EBackupUnitType.LocalUnit);
                Functions.RequestBackup(Person_01.Position, EBackupResponseType.Code3, EBackupUnitType.LocalUnit); // Again, so that it would send out multiple local units to the callout and have more cops assesting.
                Functions.RequestBackup(Person_01.Position, EBackupResponseType.Code3, EBackupUnitType.SwatTeam);

                // Disable Blip Route
                SearchArea.DisableRoute();

                Game.DisplayHelp("Search the area for the active shooter and resolve acordingly. Note: Some calls may be prank calls or false alarms.");
                #endregion

                // Do EventManager
                if (this.calloutType == 0)
                {
                    // Next(1, 15) yields 1 to 14: flee, surrender and armed wander each have a 1
                    // in 14 chance, an unarmed wander 1 in 14, and the fight branch the other 10
                    // in 14.
                    int randomCheck = new Random().Next(1, 15);
                    if (randomCheck == 1) // Ped has fled, start a pursuit and escape
                    {
                        // Delete Search Area
                        if (SearchArea.Exists()) { SearchArea.Delete(); }

                        // Change State To Fleeing
                        state = EActiveShooterState.Fleeing;

                        // Start A Pursuit
                        Pursuit = Functions.CreatePursuit();
                        // Making the pursuit active for the player puts them in it; Process then
                        // watches it through the Fleeing state.
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else if (randomCheck == 2) // Ped is aiming armed and surrendering
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Set Actions
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        // A duration of -1 keeps the hands-up task going with no time limit,
                        // facing the player.
                        Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                    }
                    else if (randomCheck == 3) // Ped is wanderig armed and peaceful unitl they KILL or are requested to surrender
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Set Actions
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.Wander(); // Causing Battle Chance 1
                    }
                    else if (randomCheck == 4) // Ped is wandering peaceful UNARMED, start again 
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Set Actions
                        Person_01.Tasks.Wander(); // Causing Battle Chance 2
                    }
                    else // Check Else - Ped is combat
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Set Actions
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                }
                else
                {
                    // Next(1, 14) yields 1 to 13: each of branches 1 to 6 has a 1 in 13 chance and
                    // the final combat branch 7 in 13.
                    int randomCheck = new Random().Next(1, 14);
                    if (randomCheck == 1) // Peds Have Fled, start a pursuit and escape
                    {
                        // Delete Search Area
                        if (SearchArea.Exists()) { SearchArea.Delete(); }

                        // Change State To Fleeing
                        state = EActiveShooterState.Fleeing;

                        // Start A Pursuit
                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                        // Both perps go into the same pursuit, so it keeps running until both are
                        // dealt with.
                        Functions.AddPedToPursuit(Pursuit, Person_02);
                    }
                    else if (randomCheck == 2) // Peds are fighting
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Set Actions
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        // The second perp always gets a combat pistol here rather than a random
                        // weapon, and then attacks the first perp instead of the player.
                        Person_02.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (randomCheck == 3) // Both Are Armed And Surrendering
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Set Actions
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                    }
                    else if (randomCheck == 4) // Ped is aiming at another
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Set Actions
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        // Person_01 surrenders to Person_02, who keeps a weapon aimed at them for
                        // an unlimited time.
                        Person_01.Tasks.PutHandsUp(-1, Person_02);

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.AimWeaponAt(Person_01, -1);
                    }
                    else if (randomCheck == 5) // Both are armed wandering until they KILL or are requested to surrender
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Change Both Peds Relationship Groups
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";


                        // Set Actions
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.Wander(); // Causing Battle Chance

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.Wander(); // Causing Battle Chance

                        // Change Relationship Groups Relationship
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }
                    else if (randomCheck == 6) // PEDS WANDERING UNARMED, MAY TURN HOSTILE AND ARMED
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Set Peds Started Wandering
                        Person_01.Tasks.Wander(); // Causing Battle Chance
                        Person_02.Tasks.Wander(); // Causing Battle Chance

                        // Gives the unarmed wander 8 seconds to play out; the callout can end
                        // during the sleep, hence the calloutEnded check right after.
                        GameFiber.Sleep(8000);
                        if (calloutEnded) return;

                        // Random Generator Again To Determine If A Battle Will Occur To Cause Aggresion
                        int defCheck = new Random().Next(1, 3);
                        if (defCheck == 1)
                        {
                            // Change Both Peds Relationship Groups
                            Person_01.RelationshipGroup = "Hostiles";
                            Person_02.RelationshipGroup = "Hostiles";
                            // Set Actions
                            Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                            Person_01.Tasks.Wander(); // Causing Battle Chance

                            Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                            Person_02.Tasks.Wander(); // Causing Battle Chance

                            // Change Relationship Groups Relationship
                            Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                            Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                        }
                    }
                    else // Check ELSE - Peds are combat
                    {
                        // Change State To Investigating
                        state = EActiveShooterState.Investigating;

                        // Change Both Peds Relationship Groups
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";


                        // Set Actions
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        // Change Relationship Groups Relationship
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }
                }
            });
        }
        #endregion

        /// <summary>
        /// Wraps a single spawn position so the location arrays can hold plain entries.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;

            public CustomItem(Vector3 pos)
            {
                position = pos;
            }
        }
    }
}

/*
 * Runs an LSPDFR callout in which two spawned pedestrians are fighting at a spot picked near the
 * player. OnBeforeCalloutDisplayed finds which of four map regions is nearest and picks a random
 * spot from that region's list. OnCalloutAccepted spawns the pair there and randomly picks one of
 * two callout types. Process then runs every tick: type 1 hands the scene to one random outcome on
 * arrival, while type 2 waits for the player to question both subjects before a delayed random
 * event. The state field, the two spoken-to flags and the shared points counter connect Process
 * with the GameFiber tasks it starts, and those fibers advance the state themselves.
 */
using System;
using System.Drawing;
using System.Media;
using SelraNo;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registered with the callout system under the name BarFight at medium probability. The base
    /// class drives the order: OnBeforeCalloutDisplayed, then OnCalloutAccepted, then Process each
    /// tick, then End. Every field below is instance state shared by those overrides and by the
    /// fibers they start.
    /// </summary>
    [CalloutInfo("BarFight", CalloutProbability.Medium)]
    public class BarFight : Callout
    {
		/// <summary>
		/// Static generator shared by the three weapon and vehicle pickers, so their calls draw
		/// from one sequence instead of each seeding a new generator.
		/// </summary>
		private static Random _random = new Random();
		private static System.Random randomLocation = new System.Random();
        /// <summary>
        /// Starts at float.MaxValue so the distance to the first region is always smaller and gets
        /// recorded. The search in OnBeforeCalloutDisplayed only ever lowers it.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the regions array; its value 0 to 3 also selects which possibleLocations
        /// array the spawn spot is drawn from.
        /// </summary>
        private int nearestRegion = 0;
        /// <summary>
        /// Moves EnRoute on acceptance, then OnScene (type 1) or Arrived (type 2), then
        /// Investigating, Result or Fleeing. It is written both by Process and by the fibers it
        /// starts.
        /// </summary>
        private EBarFightState state;
		/// <summary>
		/// Holds 1 or 2 after acceptance. Process uses it to choose between the immediate random
		/// outcome (1) and the questioning flow (2).
		/// </summary>
		private int calloutType = 0;
        /// <summary>
        /// 0 until TalkToPerson_01 starts, then 1. Process only starts a conversation while the
        /// flag is 0. When both flags are 1, either conversation fiber moves state to
        /// Investigating.
        /// </summary>
        private int Person_01_SpokenTo = 0;
        private int Person_02_SpokenTo = 0;
        /// <summary>
        /// Shared by both conversation fibers. When either conversation increments it, any
        /// conversation run afterwards draws from the two-outcome branch, and that branch never
        /// increments it again.
        /// </summary>
        private int points = 0;
        private Ped Person_01;
        private Ped Person_02;
        /// <summary>
        /// Assigned only in the branches that also set state to Fleeing. Process reads it only
        /// under that state.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// Copy of the chosen location. It anchors the area blip, the distance check, the callout
        /// position and where Person_01 spawns.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// Yellow blips on the two subjects; only the first one carries the GPS route.
        /// </summary>
        private Blip tempBlip_01;
        private Blip tempBlip_02;
        private Vector3 location;
        /// <summary>
        /// Heading half of the chosen CustomItem, filled in together with location.
        /// </summary>
        private float vehicleHeading;

        /// <summary>
        /// Pairs a world position with a float. In the location tables the float is a heading in
        /// degrees.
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
		/// Next(0, 5) returns 0 to 4, so each of the five model names has a 1 in 5 chance. The
		/// array is rebuilt on every call.
		/// </summary>
		public static string GetUsableVehicle()
		{
			string[] availableVehicles = new string[]
            {
				"buffalo",
				"dilettante2",
				"granger",
				"stanier",
				"crusader"
			};
			// The upper bound is the array length, so adding a name to the list makes it eligible
			// with no other change.
			int index = _random.Next(0, availableVehicles.Length);
			return availableVehicles[index];
		}

		/// <summary>
		/// Next(0, 10) gives an index from 0 to 9 over ten weapon names. It is used when one
		/// subject arms themselves against the other.
		/// </summary>
		public static string GetRandomMeleeWeapon()
		{
			string[] availableWeapons = new string[]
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
				"weapon_stungun"
			};
			int index = _random.Next(0, availableWeapons.Length);

			return availableWeapons[index];
		}

		/// <summary>
		/// Thirteen names, one of them the stun gun that also appears in the melee list. It is
		/// drawn when subjects turn on the player, and in one RandomEvent_01 case where only
		/// Person_02 is armed.
		/// </summary>
		public static string GetRandomWeapon()
		{
			string[] availableWeapons = new string[]
			{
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
				"weapon_mg"
			};
			int index = _random.Next(0, availableWeapons.Length);

			return availableWeapons[index];
		}

        /// <summary>
        /// Runs before the callout is offered. It finds the nearest region, picks a random spot and
        /// heading within it, then sets up the area blip, distance check, message, position and
        /// scanner audio. It returns the base class result.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            #region MAP REGIONS
            Vector3 playerPos = Game.LocalPlayer.Character.Position;
            // Region order matters: index 0 to 3 here must line up with possibleLocations_01 to
            // _04 and the four if blocks below.
            Tuple<string, Vector3>[] regions = new Tuple<string, Vector3>[]
            {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25.0f)),
                Tuple.Create("North West Los Santos", new Vector3(-1075.36f, 264.51f, 63.62f)),
                Tuple.Create("East San Andreas", new Vector3(2274.27f, 3004.57f, 45.53f)),
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f))
            };
            // The comparison is strict, so on an exact tie the earlier region keeps the win.
            // Example: a player at (500, -1800, 25) is about 62 units from the South East Los
            // Santos centre and over 1000 from the others, so nearestRegion becomes 0.
            for (int i = 0; i < regions.Length; i++)
            {
                float distToCenter = Vector3.Distance(playerPos, regions[i].Item2);
                if (distToCenter < distancePicked)
                {
                    distancePicked = distToCenter;
                    nearestRegion = i;
                }
            }
            string chosenRegion = regions[nearestRegion].Item1;
            Vector3 chosenRegionCenter = regions[nearestRegion].Item2;
            #endregion

            #region POSSIBLE LOCATIONS MAP REGION | SOUTH EAST LOS SANTOS
            // Spots for region 0, each a position plus the heading used with it. Blank lines group
            // nearby spots and do not affect the draw.
            CustomItem[] possibleLocations_01 = new CustomItem[]
            {
                new CustomItem(new Vector3(402.6420f, -1912.1402f, 25.0824f), 212.7770f),
                new CustomItem(new Vector3(463.6242f, -1848.4791f, 27.8827f), 312.5204f),
                new CustomItem(new Vector3(168.6304f, -1351.5988f, 29.3046f), 210.3079f),
                new CustomItem(new Vector3(138.8554f, -1303.5769f, 29.0930f), 30.6673f),

                new CustomItem(new Vector3(119.4855f, -1289.3875f, 28.2862f), 37.0673f),
                new CustomItem(new Vector3(107.8367f, -1284.9229f, 28.2609f), 168.1642f),
                new CustomItem(new Vector3(126.5167f, -1285.6874f, 29.2839f), 98.3697f),
                
                new CustomItem(new Vector3(1180.530f, -418.4124f, 67.4537f), 049.5010f),
                new CustomItem(new Vector3(1196.484f, -489.5823f, 65.6984f), 240.6549f),

                new CustomItem(new Vector3(057.1887f, -1000.276f, 29.3574f), 197.4727f),
            };
            #endregion

            #region POSSIBLE LOCATIONS MAP REGION | NORTH WEST LOS SANTOS
            CustomItem[] possibleLocations_02 = new CustomItem[]
            {
                new CustomItem(new Vector3(-1186.107f, -1248.623f, 06.9766f), 147.0130f),
                new CustomItem(new Vector3(-1204.627f, -1164.980f, 07.6500f), 252.3397f),
                new CustomItem(new Vector3(-1275.982f, -1203.461f, 04.8529f), 181.3188f),
                new CustomItem(new Vector3(-1211.884f, -1381.910f, 04.0129f), 166.7760f),

                new CustomItem(new Vector3(-1158.279f, -1415.298f, 04.8038f), 058.5313f),
                new CustomItem(new Vector3(-1044.979f, -1395.472f, 05.4225f), 176.8455f),

                new CustomItem(new Vector3(-1021.499f, -1415.515f, 05.2504f), 202.9459f),

                new CustomItem(new Vector3(-1664.687f, -538.6104f, 35.20168f), 285.7052f),

                new CustomItem(new Vector3(-1542.209f, -437.3560f, 35.59666f), 247.4698f)
            };
            #endregion

            #region POSSIBLE LOCATIONS MAP REGION | EAST SAN ANDREAS
            CustomItem[] possibleLocations_03 = new CustomItem[]
            {
                new CustomItem(new Vector3(548.984f, 2679.51f, 42.166100f), 82.7909f),
                new CustomItem(new Vector3(559.048f, 2679.98f, 42.120700f), 307.142f),
                new CustomItem(new Vector3(559.253f, 2733.25f, 42.0589f), 323.385f),
                new CustomItem(new Vector3(567.493f, 2734.66f, 42.060100f), 267.535f),

                new CustomItem(new Vector3(1975.11f, 3839.11f, 31.996738f), 101.281006f),
                new CustomItem(new Vector3(1966.41f, 3838.03f, 32.0063934f), 70.6883f),

                new CustomItem(new Vector3(1957.94f, 3846.81f, 31.99590f), 047.3071f),
                new CustomItem(new Vector3(1947.91f, 3854.42f, 32.13f), 048.04088f),
                new CustomItem(new Vector3(1953.39f, 3875.99f, 32.3866f), 068.035003f),

                new CustomItem(new Vector3(1382.68f, 3597.34f, 34.871f), 293.228f)
            };
            #endregion

            #region POSSIBLE LOCATIONS MAP REGION | NORTH WEST SAN ANDREAS
            CustomItem[] possibleLocations_04 = new CustomItem[]
            {
                new CustomItem(new Vector3(-408.37f, 6058.27f, 31.5037002f), 304.932007f),
                new CustomItem(new Vector3(-398.974f, 6053.89f, 31.50f), 254.841f),
                new CustomItem(new Vector3(-258.082f, 6288.62f, 31.4511f), 083.0222f),

                new CustomItem(new Vector3(-255.86f, 6296.41f, 31.464500f), 348.106f),
                new CustomItem(new Vector3(-264.872f, 6305.25f, 32.450698f), 034.075f),
                new CustomItem(new Vector3(-175.341f, 6345.81f, 31.396200f), 210.383003f),
                new CustomItem(new Vector3(-185.955f, 6361.080f, 31.3933f), 59.6763f),
                new CustomItem(new Vector3(-197.204f, 6352.69f, 31.485001f), 167.107f),

                new CustomItem(new Vector3(-31.4928f, 6489.19f, 31.5046005f), 247.608f),
                new CustomItem(new Vector3(1579.48f, 6447.41f, 24.9406f), 294.708f),
                new CustomItem(new Vector3(1589.65f, 6442.09f, 25.1445f), 283.712f)
            };
            #endregion

            // Each block handles one region index. If a region is added without both a matching
            // array and a block, location keeps whatever it held before, which is the default zero
            // vector on a fresh instance.
            if(nearestRegion == 0)
            {
                // Next(Length) returns 0 to Length minus 1, so each entry is equally likely. For
                // the ten-entry list that is indices 0 to 9.
                var selectedLocation = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = selectedLocation.position;
                vehicleHeading = selectedLocation.value;
            }

            if(nearestRegion == 1)
            {
                var selectedLocation = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = selectedLocation.position;
                vehicleHeading = selectedLocation.value;
            }

            if(nearestRegion == 2)
            {
                var selectedLocation = possibleLocations_03[new Random().Next(possibleLocations_03.Length)];
                location = selectedLocation.position;
                vehicleHeading = selectedLocation.value;
            }

            if(nearestRegion == 3)
            {
                var selectedLocation = possibleLocations_04[new Random().Next(possibleLocations_04.Length)];
                location = selectedLocation.position;
                vehicleHeading = selectedLocation.value;
            }

            // Every later step reads SpawnPoint, not location.
            SpawnPoint = location;
            // Shows a 45-unit area blip around the spot while the callout is being offered.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45.0f);
            // Registers a 100-unit minimum-distance check around SpawnPoint with the callout base
            // class.
            AddMinimumDistanceCheck(100.0f, SpawnPoint);
            CalloutMessage = "Bar Fight";
            CalloutPosition = SpawnPoint;
            // The scanner phrase is played positioned at SpawnPoint, so the dispatch audio names
            // the area around it.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_ASSAULT_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Notifies the player, spawns the two subjects facing each other, attaches blips, sets
        /// state to EnRoute and picks the callout type.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Bar Fight~w~", "Active bar fight reported. RP reports two suspects fighting.");

			calloutType = 1;

            // IsPersistent stops the game from cleaning the ped up while the callout runs.
            // BlockPermanentEvents keeps it from reacting to ambient events, so the scripted tasks
            // given later are not overridden.
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            // The offset is measured in Person_01's own frame, so Person_02 stands a little over a
            // metre beside it whatever way Person_01 faces.
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(1.4f, 0.20f, 0.0f)));
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;
            Person_01.Face(Person_02);
            Person_02.Face(Person_01);

            // If either spawn failed, returning false turns down the acceptance. These checks run
            // after the Face calls, so those calls have already been made on the peds.
            if(!Person_01.Exists()) { return false; }
            if(!Person_02.Exists()) { return false; }

            // Process compares against EnRoute for both callout types, so this must be set before
            // the first tick after acceptance.
            state = EBarFightState.EnRoute;

            tempBlip_01 = Person_01.AttachBlip();
            tempBlip_01.Color = Color.Yellow;
            // Only Person_01's blip is routed. Process measures arrival distance to Person_01 as
            // well.
            tempBlip_01.IsRouteEnabled = true;

            tempBlip_02 = Person_02.AttachBlip();
            tempBlip_02.Color = Color.Yellow;
            tempBlip_02.IsRouteEnabled = false;

			// Next(1, 3) returns 1 or 2, an even split between the two types. This overwrites the
			// 1 set earlier in the method.
			int randomCallout = new Random().Next(1, 3);
			if (randomCallout == 1)
			{
				// Standard Callout
				calloutType = 1;
			}
			else
			{
				// Standard Fleeing Suspect Callout
				calloutType = 2;
			}

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Called every tick by the callout system. It only compares state and distances and starts
        /// fibers. Anything that sleeps runs inside those fibers, so this method never blocks.
        /// </summary>
        public override void Process()
        {
            base.Process();

            // Type 1 fires once when the player comes within 40 units of Person_01. The outcome is
            // left to StartPatrolRequest_01, and this path never reaches RandomEvent_01.
            if(calloutType == 1)
			{
				// Standard Callout
				if (state == EBarFightState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 40.0f)
				{
					// Leaving EnRoute stops this block from matching on the next tick, so
					// StartPatrolRequest_01 is started only once.
					state = EBarFightState.OnScene;
					tempBlip_01.IsRouteEnabled = false;
					StartPatrolRequest_01();
				}
			}
			else if(calloutType == 2)
			{
				// Standard Fleeing Suspect Callout
				if (state == EBarFightState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 35.0f)
				{
					// Type 2 arrival at 35 units. Setting Arrived enables the two conversation
					// checks below and stops this block from running again.
					state = EBarFightState.Arrived;

					Person_01.Face(Game.LocalPlayer.Character);
					// The wave loops as a secondary task, and Person_02 is placed in a standing
					// scenario, so both hold still until questioned.
					Person_01.Tasks.PlayAnimation("anim@amb@waving@female", "ground_wave", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
					Rage.Native.NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
					Game.DisplayHelp("Press ~y~" + Settings.ActionKey.ToString() + " ~w~to interact with the subject.");
				}

				// Needs the action key, the Arrived state, the player within 1 unit of Person_01
				// and the flag still 0. The flag is set inside the fiber, not here.
				if (Game.IsKeyDown(Settings.ActionKey) && state == EBarFightState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1.0f && Person_01_SpokenTo == 0)
				{
					TalkToPerson_01();
				}

				// Same gate for Person_02, so the two subjects can be questioned in either order.
				if (Game.IsKeyDown(Settings.ActionKey) && state == EBarFightState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_02) <= 1.0f && Person_02_SpokenTo == 0)
				{
					TalkToPerson_02();
				}

				// Investigating is set by a conversation fiber once both flags are 1.
				// RandomEvent_01 sets Result at the start of its fiber, so later ticks stop
				// matching here.
				if (state == EBarFightState.Investigating)
				{
					RandomEvent_01();
				}
			}		

            // Sits outside the type branches, so a pursuit started on either path ends the callout
            // once the pursuit is no longer running.
            if (state == EBarFightState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // The end key ends the callout from any state, including Result, where nothing else
            // ends it.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        /// <summary>
        /// Calls base.End first, then dismisses the subjects back to the game and deletes both
        /// blips. The Exists checks cover peds or blips already removed, for example the second
        /// blip deleted when a pursuit starts.
        /// </summary>
        public override void End()
        {
            base.End();

            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }
            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }
            if (tempBlip_01.Exists())
            {
                tempBlip_01.Delete();
            }
            if (tempBlip_02.Exists())
            {
                tempBlip_02.Delete();
            }

            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Picks the type 1 outcome on a separate fiber. Next(1, 12) returns 1 to 11: values 1 to 5
        /// each get their own branch at 1 in 11, and the six values 6 to 11 all reach the final
        /// mutual fight, 6 in 11.
        /// </summary>
        public void StartPatrolRequest_01()
        {
            GameFiber.StartNew(() =>
            {
                int randomAction = new Random().Next(1, 12);
                if(randomAction == 1)
                {
                    // Both subjects turn on the player: blips go red, both are armed from the
                    // firearm list and attack the player character.
                    state = EBarFightState.Investigating;

                    tempBlip_01.Color = Color.Red;
                    tempBlip_02.Color = Color.Red;

                    // Both peds join the Hostiles group. The group is then set to hate COP and
                    // PLAYER, so other officers are targeted as well as the player.
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";

                    // 500 rounds, and the true argument equips the weapon straight away so the
                    // fight task uses it.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }
                else if(randomAction == 2)
                {
                    // Fleeing: Person_01 is killed, Person_02 loses its blip and becomes the
                    // pursuit suspect. Process ends the callout when that pursuit stops.
                    state = EBarFightState.Fleeing;

                    Person_01.Health = 0;

                    if (tempBlip_02.Exists())
                    {
                        tempBlip_02.Delete();
                    }

                    Pursuit = Functions.CreatePursuit();
                    // The pursuit is made active for the player before the ped is added, so the
                    // chase starts on the player's side at once.
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if(randomAction == 3)
                {
                    // One-sided fight: only Person_02 gets a melee weapon, and the two attack each
                    // other.
                    state = EBarFightState.Investigating;

                    Person_01.Tasks.FightAgainst(Person_02);

                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if(randomAction == 4)
                {
                    // Both subjects are killed outright. State still becomes Investigating.
                    state = EBarFightState.Investigating;

                    Person_01.Health = 0;
                    Person_02.Health = 0;
                }
                else if(randomAction == 5)
                {
                    // Person_01 gets a stun gun and attacks Person_02, who flees. Only the second
                    // blip turns red, and the subtitle stays for 8000 ms.
                    state = EBarFightState.Investigating;

                    tempBlip_02.Color = Color.Red;
                    Person_01.Inventory.GiveNewWeapon(new WeaponAsset("weapon_stungun"), 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.ReactAndFlee(Person_01);
                    Game.DisplaySubtitle("~g~Security Officer: ~w~Get em!", 8000);
                }
                else
                {
                    // Reached for 6 to 11, the most likely outcome: the two keep fighting each
                    // other unarmed.
                    state = EBarFightState.Investigating;

                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
            });
        }

        /// <summary>
        /// Runs on its own fiber so the GameFiber.Sleep calls do not stall Process. Each 6000 ms
        /// sleep matches the 6000 ms subtitle, so each line stays on screen until the next one
        /// replaces it.
        /// </summary>
        public void TalkToPerson_01()
        {
            GameFiber.StartNew(() =>
            {
                // Set first, so Process stops offering this conversation even while the dialogue
                // is still playing.
                Person_01_SpokenTo = 1;

				// ClearImmediately drops the looping wave started on arrival before the standing
				// scenario is applied.
				Person_01.Tasks.ClearImmediately();
                Rage.Native.NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_01.Face(Game.LocalPlayer.Character);

                // Next(1, 11) returns 1 to 10; values 1 to 9 have explicit branches and the else
                // handles 10.
                int randomDialog = new Random().Next(1, 11);
                if(randomDialog == 1)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I did not do anything, I am the victim here!", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, check their pockets, they have a knife!", 6000);
                }
                else if(randomDialog == 2)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I have not done anything, here, check my hands.", 6000);
                }
                else if(randomDialog == 3)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~If you put your hands on me I am going to stab everyone here!", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I aint done a damn thing.", 6000);
                }
                else if(randomDialog == 4)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~You are questioning me? I am the victim here, I aint done a thing.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I saw them selling drugs right before they attacked me.", 6000);
                }
                else if(randomDialog == 5)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I am so glad that you are here.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I was attacked, please arrest them.", 6000);
                }
                else if(randomDialog == 6)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I want to press charges on this idiot who attacked me.", 6000);
                }
                else if(randomDialog == 7)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I need an ambulance I am feeling dizzy.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I was cracked in the head with a bottle officer.", 6000);
                }
                else if(randomDialog == 8)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Lawyer.", 6000);
                }
                else if (randomDialog == 9)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Im on probation I aint do a damn thing.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Get me a taxi so I can go home.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I am innocent. I would never hurt a fly.", 6000);
                }

                // Shown after the last line of dialogue, before the random evidence and
                // observation rolls.
                Game.DisplayHelp("This subject has nothing else to say.");

                // Next(1, 6) returns 1 to 5. Values 1 to 3 each append one item to the ped's
                // searchPed metadata, and 4 or 5 add nothing, so 3 in 5 searches find something.
                int randomResult = new Random().Next(1, 6);
                if (randomResult == 1)
                {
                    Person_01.Metadata.searchPed += "~r~Unmarked pills";
                }
                else if (randomResult == 2)
                {
                    Person_01.Metadata.searchPed += "~r~Bloody brass knuckles";
                }
                else if (randomResult == 3)
                {
                    Person_01.Metadata.searchPed += "~r~Small bloody piece of medal";
                }

                // Reads the shared counter. Example: if the other subject was questioned first and
                // rolled 1, points is 1, so this conversation takes the two-outcome branch with 1
                // in 2 for each pair of notes.
                if (points > 0)
                {
                    int randomImprobableResult = new Random().Next(1, 3);
                    if (randomImprobableResult == 1)
                    {
                        // Improbable
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                    }
                    else
                    {
                        // Switched Results
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean~w~ indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect was possibly the ~g~victim~w~.");
                    }
                }
                else
                {
                    // Next(1, 4) returns 1 to 3. Outcomes 1 and 3 increment points, so two out of
                    // three first conversations push the next one into the branch above.
                    int randomImprobableResult = new Random().Next(1, 4);
                    if (randomImprobableResult == 1)
                    {
                        // Normal
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                        points++;
                    }
                    else if (randomImprobableResult == 2)
                    {
                        // Switched Results
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean~w~ indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect was possibly the ~g~victim~w~.");
                    }
                    else if (randomImprobableResult == 3)
                    {
                        // Improbable 1
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~g~clean~w~ indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                        points++;
                    }
                }

                // Both flags are set when their fibers start. Whichever conversation reaches this
                // check after both have started moves state to Investigating, which lets Process
                // call RandomEvent_01.
                if(Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1)
                {
                    state = EBarFightState.Investigating;
                }
            });
        }

        /// <summary>
        /// Same flow as TalkToPerson_01 with its own dialogue and evidence. It does not clear
        /// Person_02's tasks before starting the standing scenario.
        /// </summary>
        public void TalkToPerson_02()
        {
            GameFiber.StartNew(() =>
            {
                // Set at the start so Process cannot start this conversation again while it plays.
                Person_02_SpokenTo = 1;

                Rage.Native.NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_02.Face(Game.LocalPlayer.Character);

                // Next(1, 11) returns 1 to 10, each value reaching its own branch.
                int randomDialog = new Random().Next(1, 11);
                if(randomDialog == 1)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Why are you questioning me? As If I am the not the victim here.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I was the one who called you.", 6000);
                }
                else if(randomDialog == 2)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please get me out of here, they threatened to shoot me right before you pulled up.", 6000);
                }
                else if(randomDialog == 3)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I need you to get away from me. I hate pigs and I aint no snitch.", 6000);
                }
                else if(randomDialog == 4)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Ignore them, they are trying to frame me.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~They were waving a knife around the entire evening.", 6000);
                }
                else if(randomDialog == 5)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~They are lying officer, dont trust them.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I just got out of jail and have turned my life around.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I cannot afford to go back to jail.", 6000);
                }
                else if(randomDialog == 6)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~And where were you ten minutes ago when they were waving a knife around?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~You need to get your shit together.", 6000);
                }
                else if(randomDialog == 7)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please give me a taxi ride home so I can go home.", 6000);
                }
                else if(randomDialog == 8)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I admit, I may have caused this.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please just give me a ticket and dont take me to jail.", 6000);
                }
                else if(randomDialog == 9)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I was attacked and pushed to the ground, for what?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Speaking my mind, this person is a giant dickhead!", 6000);
                }
                else if(randomDialog == 10)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~If you put your hands on me, I will fucking stab you.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a bar fight.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I want to speak to a lawyer right now.", 6000);
                }

                Game.DisplayHelp("This subject has nothing else to say.");

                // Uses the same shared counter as TalkToPerson_01, so the order in which the two
                // subjects are questioned changes which table of notes is drawn here.
                if (points > 0)
                {
                    int randomImprobableResult = new Random().Next(1, 3);
                    if (randomImprobableResult == 1)
                    {
                        // Improbable
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                    }
                    else
                    {
                        // Switched Results
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean~w~ indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect was possibly the ~g~victim~w~.");
                    }
                }
                else
                {
                    // Next(1, 4) returns 1 to 3; outcomes 1 and 3 increment points exactly as in
                    // the other conversation.
                    int randomImprobableResult = new Random().Next(1, 4);
                    if (randomImprobableResult == 1)
                    {
                        // Normal
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                        points++;
                    }
                    else if (randomImprobableResult == 2)
                    {
                        // Switched Results
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean~w~ indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect was possibly the ~g~victim~w~.");
                    }
                    else if (randomImprobableResult == 3)
                    {
                        // Improbable 1
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~g~clean~w~ indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                        points++;
                    }
                }



                // Next(1, 5) returns 1 to 4. Value 2 appends two items back to back, 1 and 3
                // append one each, and 4 adds nothing.
                int randomResult = new Random().Next(1, 5);
                if (randomResult == 1)
                {
                    Person_02.Metadata.searchPed += "~r~Bloody broken bottle";
                }
                else if (randomResult == 2)
                {
                    Person_02.Metadata.searchPed += "~r~Stolen wallet";
                    Person_02.Metadata.searchPed += "~r~Unmarked pills";
                }
                else if (randomResult == 3)
                {
                    Person_02.Metadata.searchPed += "~r~Small knife";
                }

                // Same hand-off as in TalkToPerson_01: once both flags are 1, state moves to
                // Investigating.
                if(Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1)
                {
                    state = EBarFightState.Investigating;
                }
            });
        }

        /// <summary>
        /// Final stage of type 2, started by Process under Investigating. It clears both subjects'
        /// tasks, waits 8 seconds, then rolls one event.
        /// </summary>
        public void RandomEvent_01()
        {
            GameFiber.StartNew(() =>
            {
                // Set before the sleep, so Process stops matching Investigating on later ticks and
                // does not start more of these fibers.
                state = EBarFightState.Result;

                // Clearing first ends the scenarios started during questioning, so whichever task
                // the roll gives is not competing with them.
                Person_01.Tasks.Clear();
                Person_02.Tasks.Clear();

                GameFiber.Sleep(8000);

                // Next(1, 80) returns 1 to 79. Only 1, 2, 3, 5, 6 and 7 have branches, 6 values in
                // 79. Every other value, 4 included, reaches the empty branch, leaving the state
                // at Result, where only the end key ends the callout.
                int randomEvent1 = new Random().Next(1, 80);
                if(randomEvent1 == 1)
                {
                    // Same hostile setup as the first StartPatrolRequest_01 branch: both armed
                    // from the firearm list, both attacking the player, and the group set to hate
                    // COP and PLAYER.
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";

                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }
                else if(randomEvent1 == 2)
                {
                    // Person_02 runs from Person_01 without a pursuit, so state stays Result.
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if(randomEvent1 == 3)
                {
                    // Unlike the matching StartPatrolRequest_01 branch, Person_01 is left alive;
                    // only Person_02 is pursued, and Process ends the callout when the pursuit
                    // stops.
                    state = EBarFightState.Fleeing;

                    if (tempBlip_02.Exists())
                    {
                        tempBlip_02.Delete();
                    }

                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if(randomEvent1 == 5)
                {
                    // Person_02 gets a melee weapon and the two fight each other; no relationship
                    // groups change.
                    Person_01.Tasks.FightAgainst(Person_02);

                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if(randomEvent1 == 6)
                {
                    // Person_01 is given a stun gun and attacks, and Person_02 flees from it.
                    Person_01.Inventory.GiveNewWeapon(new WeaponAsset("weapon_stungun"), 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if(randomEvent1 == 7)
                {
                    // Only Person_02 is armed and attacks the player. Its relationship group is
                    // left unchanged.
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else
                {
                    // Nothing Happened
                }
            });
        }

    }

}

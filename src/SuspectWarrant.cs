/*
 * Runs a wanted-suspect callout: it spawns a wandering ped at a street point away from the player,
 * guides the player toward a yellow search zone near that ped, and later reacts with a randomly
 * chosen outcome. OnCalloutAccepted creates the ped and zone and starts a background headshot
 * fiber; that first headshot rolls calloutType, which sets the odds used later. Process polls
 * distance each tick: far away, it refreshes the zone every 40 seconds on a separate fiber; within
 * 30 units, it calls StartSuspiciousPersonTask_01 once. That method picks fight, surrender, death,
 * pursuit or nothing, and End releases the ped and deletes the blips.
 */
using System;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using System.Drawing;
using LSPD_First_Response.Engine.Scripting.Entities;
using System.Windows.Forms;

namespace SelraNo.Callouts
{
    [CalloutInfo("SuspectWarrant", CalloutProbability.Medium)]
    public class SuspectWarrant : Callout
    {
        /// <summary>
        /// Progresses EnRoute, then OnScene, then Investigating, and only becomes Fleeing when a
        /// pursuit is started; Process uses it so the on-scene branch runs once.
        /// </summary>
        private ESuspiciousPersonState state;
        private Ped Person_01;
        /// <summary>
        /// Set only when a pursuit is created; Process checks it only while state is Fleeing.
        /// </summary>
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private Blip SuspectBlip;
        private Blip SearchArea;
        private static Random _random = new Random();
        /// <summary>
        /// Headshot handle written inside the fiber and read back after the wait in the same fiber.
        /// </summary>
        private int handle;
        private Persona Person_01_Persona;
        private static Random __random = new Random();
        /// <summary>
        /// Gate for the zone-refresh fiber: 1 lets Process start a new 40-second refresh, 0 means
        /// one is pending or the suspect was reached.
        /// </summary>
        private int updating = 0;
        /// <summary>
        /// Becomes 1 once a headshot has been shown with the rolled risk message, so later
        /// headshots show the generic text and leave calloutType unchanged.
        /// </summary>
        private int fullDesc = 0;
        /// <summary>
        /// Zero until the first ready headshot sets it to 1, 2 or 3; zero selects the same branch
        /// as 3 in StartSuspiciousPersonTask_01.
        /// </summary>
        private int calloutType;
        /// <summary>
        /// Cleared on arrival and in End so a refresh fiber that wakes afterward does not move the
        /// zone or show a headshot.
        /// </summary>
        private bool stillSearching = false;

        /// <summary>
        /// Returns one of the listed weapon names, each equally likely, since Next's upper bound is
        /// exclusive and equals the array length.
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
                "weapon_stungun"
            };

            int index = _random.Next(0, meleeWeapons.Length);
            
            string selectedWeapon = meleeWeapons[index];
            
            return selectedWeapon;
        }
        /// <summary>
        /// Same pick as GetRandomMeleeWeapon but from the ranged list; used for the armed-fight
        /// outcomes.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] allWeapons = new string[]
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

            int index = _random.Next(0, allWeapons.Length);
            
            string selectedWeapon = allWeapons[index];
            
            return selectedWeapon;
        }



        public override bool OnBeforeCalloutDisplayed()
        {
            // Picks a random point 300 to 900 units around the player, then snaps it to the
            // nearest street position so the ped spawns on a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // The callout is not offered while the player is within 100 units of the spawn point.
            AddMinimumDistanceCheck(100f, SpawnPoint);
            CalloutMessage = "Suspect With Warrant";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_WANTED_FELON_ON_THE_LOOSE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Suspect With Warrant~w~",
                                     "Suspect with warrant spotted in area. Locate and aprehend the suspect.");

            // The ped is made persistent and set to ignore ambient events so the game keeps it and
            // it follows the tasks given here.
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            // Returning false here aborts acceptance if the ped could not be created.
            if (!Person_01.Exists()) return false;

            state = ESuspiciousPersonState.EnRoute;

            // The zone sits 50 units along the ped's own X axis, so the ped is near the circle but
            // not at its centre.
            SearchArea = new Blip(Person_01.GetOffsetPosition(new Vector3(50f, 0f, 0f)), 20f);
            SearchArea.Alpha = 0.5f;
            SearchArea.Scale = 180f;
            SearchArea.Color = System.Drawing.Color.Yellow;
            SearchArea.EnableRoute(System.Drawing.Color.Yellow);
            // Arms the first zone refresh in Process.
            updating = 1;

            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            // Marks the ped's persona as wanted, which is what makes this a warrant stop.
            Person_01_Persona.Wanted = true;
            // Starts the headshot fiber; its first ready result also rolls calloutType.
            GetPedHeadshot();

            Person_01.Tasks.Wander();

            stillSearching = true;

            return base.OnCalloutAccepted();
        }
        

        public override void Process()
        {
            base.Process();

            // Refresh cycle: while en route and at least 30 units away, clears the gate and
            // schedules a refresh; the fiber reopens the gate afterward, so refreshes repeat about
            // every 40 seconds.
            if (state == ESuspiciousPersonState.EnRoute &&
                Game.LocalPlayer.Character.DistanceTo(Person_01) >= 30f && updating != 0)
            {
                updating = 0;

                GameFiber.StartNew(() =>
                {
                    GameFiber.Sleep(40000);

                    // The check happens after the sleep, so a fiber started before arrival or End
                    // does nothing visible.
                    if (stillSearching)
                    {
                        if (SearchArea.Exists())
                        {
                            SearchArea.DisableRoute();
                            // Recentres the zone 50 units forward and 25 across from the ped's
                            // current position, tracking its wandering.
                            SearchArea.Position = Person_01.GetOffsetPosition(new Vector3(50f, 25f, 0f));
                            SearchArea.EnableRoute(System.Drawing.Color.Yellow);
                        }
                        Game.DisplayHelp("Search area has been updated.");
                        GetPedHeadshot();
                    }  

                    // Reset even when nothing was updated; after arrival the state is no longer
                    // EnRoute, so the gate is not used again.
                    updating = 1;
                });
            }
            // Arrival within 30 units switches state first, so this branch and the refresh branch
            // stop firing on later ticks.
            if (state == ESuspiciousPersonState.EnRoute &&
                Game.LocalPlayer.Character.DistanceTo(Person_01) < 30f)
            {
                state = ESuspiciousPersonState.OnScene;

                updating = 0;

                stillSearching = false;

                StartSuspiciousPersonTask_01();
            }
            // Ends the callout once a pursuit started by this callout is no longer running.
            if (state == ESuspiciousPersonState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // The configured end key ends the callout at any stage.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            base.End();
            // Each resource is checked with Exists so End works whether or not the suspect was
            // reached or a pursuit deleted the red blip.
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }
            if (SuspectBlip.Exists())
            {
                SuspectBlip.Delete();
            }

            // Stops any sleeping refresh fiber from acting after the callout has ended.
            stillSearching = false;

            Game.DisplayHelp("Callout ended.");
        }

        public void GetPedHeadshot()
        {
            // Runs on its own fiber because it sleeps 8 seconds to give the headshot time to
            // register; if it is still not ready then, no notification is shown and calloutType
            // stays unset.
            GameFiber.StartNew(() =>
            {
                handle = NativeFunction.Natives.RegisterPedheadshot<int>(Person_01);
                GameFiber.Sleep(8000);
                if (NativeFunction.Natives.IsPedheadshotReady<bool>(handle))
                {

                    string txdName = NativeFunction.Natives.GetPedheadshotTxdString<string>(handle);

                    if (fullDesc == 0)
                    {
                        // Next(1, 20) yields 1 to 19: values 1 and 2 give calloutType 1, 3 and 4
                        // give type 2, and the remaining fifteen give type 3, so about 79% of
                        // calls get the lowest-risk type.
                        int calloutRarityType = new System.Random().Next(1, 20);

                        if (calloutRarityType == 1)
                        {
                            Game.DisplayNotification(txdName, txdName, 
                          Person_01_Persona.FullName, 
                          "~y~Suspect with Warrant~w~",
                          "Approach with ~r~extreme ~w~caution.");

                            calloutType = 1;
                        }
                        else if (calloutRarityType == 2)
                        {
                            Game.DisplayNotification(txdName, txdName, 
                          Person_01_Persona.FullName, 
                          "~y~Suspect with Warrant~w~",
                          "Approach with ~r~extreme ~w~caution.");

                            calloutType = 1;
                        }
                        else if (calloutRarityType == 3)
                        {
                            Game.DisplayNotification(txdName, txdName, 
                          Person_01_Persona.FullName, 
                          "~y~Suspect with Warrant~w~",
                          "Approach with ~r~extreme ~w~caution.");

                            calloutType = 2;
                        }
                        else if (calloutRarityType == 4)
                        {
                            Game.DisplayNotification(txdName, txdName, 
                          Person_01_Persona.FullName, 
                          "~y~Suspect with Warrant~w~",
                          "Approach with ~r~extreme ~w~caution.");

                            calloutType = 2;
                        }
                        else if (calloutRarityType == 5)
                        {
                            Game.DisplayNotification(txdName, txdName, 
                          Person_01_Persona.FullName, 
                          "~y~Suspect with Warrant~w~",
                          "Approach with caution.");

                            calloutType = 3;
                        }
                        else if (calloutRarityType == 6)
                        {
                            Game.DisplayNotification(txdName, txdName, 
                          Person_01_Persona.FullName, 
                          "~y~Suspect with Warrant~w~",
                          "Approach with caution.");

                            calloutType = 3;
                        }
                        else
                        {
                            Game.DisplayNotification(txdName, txdName, 
                          Person_01_Persona.FullName, 
                          "~y~Suspect with Warrant~w~",
                          "Approach with caution.");

                            calloutType = 3;
                        }

                        // Prevents a later refresh from rerolling the risk type or repeating the
                        // caution message.
                        fullDesc = 1;
                    }
                    else
                    {
                        Game.DisplayNotification(txdName, txdName, 
                          Person_01_Persona.FullName, 
                          "~y~Suspect with Warrant~w~",
                          "Suspect with warrant spotted in area. Locate and aprehend the suspect.");
                    }
                }
            });
            
        }

        public void StartSuspiciousPersonTask_01()
        {
            // Moving to Investigating keeps Process from calling this again.
            state = ESuspiciousPersonState.Investigating;

            SearchArea.IsRouteEnabled = false;

            SuspectBlip = Person_01.AttachBlip();
            SuspectBlip.Color = System.Drawing.Color.Red;
            SuspectBlip.IsRouteEnabled = false;

            // Briefly points the gameplay camera at a spot beside the suspect so the player can
            // see who was found.
            NativeFunction.Natives.SET_GAMEPLAY_COORD_HINT(Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 4000, 1500, 1500, 1);
            Game.DisplayHelp("Suspect located.");

            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }

            // Type 1 (high risk): Next(1, 7) gives 1 to 6, so each of the five scripted outcomes
            // has 1 in 6, and 6 falls through to a coin flip between doing nothing and a pursuit.
            if (calloutType == 1)
            {
                int expandedRandomCalloutType = new System.Random().Next(1, 7);
                if (expandedRandomCalloutType == 1)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (expandedRandomCalloutType == 2)
                {
                    // Setting health to 0 kills the suspect outright.
                    Person_01.Health = 0;
                }
                else if (expandedRandomCalloutType == 3)
                {
                    // A duration of -1 holds hands up indefinitely, facing the player.
                    Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                }               
                else if (expandedRandomCalloutType == 4)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (expandedRandomCalloutType == 5)
                {
                    Person_01.Inventory.GiveNewWeapon("weapon_switchblade", 500, true);
                    // Unlike the other fights, this targets the nearest hated ped within 200 units
                    // instead of the player.
                    Person_01.Tasks.FightAgainstClosestHatedTarget(200f);
                }               
                else
                {                               
                    int randomCalloutType = new System.Random().Next(1, 3);
                    if (randomCalloutType == 1)
                    {
                        // Leaves the suspect wandering with only the red blip; the callout then
                        // ends only through the end key.
                        return;
                    }
                    if (randomCalloutType == 2)
                    {
                        // The red blip is removed before the pursuit starts, and state Fleeing
                        // lets Process end the callout when the pursuit finishes.
                        if (SuspectBlip.Exists())
                        {
                            SuspectBlip.Delete();
                        }
                        state = ESuspiciousPersonState.Fleeing;

                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                }
            }
            else if (calloutType == 2)
            {
                // Type 2: Next(1, 20) gives 1 to 19, so each scripted outcome is 1 in 19, and 6 to
                // 19 fall through to a further roll.
                int expandedRandomCalloutType = new System.Random().Next(1, 20);
                if (expandedRandomCalloutType == 1)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (expandedRandomCalloutType == 2)
                {
                    Person_01.Health = 0;
                }
                else if (expandedRandomCalloutType == 3)
                {
                    Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                }               
                else if (expandedRandomCalloutType == 4)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (expandedRandomCalloutType == 5)
                {
                    Person_01.Inventory.GiveNewWeapon("weapon_switchblade", 500, true);
                    Person_01.Tasks.FightAgainstClosestHatedTarget(200f);
                }               
                else
                {                               
                    // Next(1, 4) gives 1 to 3; only 1 starts a pursuit, so a fall-through flees
                    // one time in three.
                    int randomCalloutType = new System.Random().Next(1, 4);
                    if (randomCalloutType == 1)
                    {
                        if (SuspectBlip.Exists())
                        {
                            SuspectBlip.Delete();
                        }
                        state = ESuspiciousPersonState.Fleeing;

                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else
                    {
						return;
                    }        
                }
            }
            else
            {
                // Type 3, also reached when calloutType is still 0: Next(1, 25) gives 1 to 24, so
                // each scripted outcome is 1 in 24 and 6 to 24 fall through.
                int expandedRandomCalloutType = new System.Random().Next(1, 25);
                if (expandedRandomCalloutType == 1)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (expandedRandomCalloutType == 2)
                {
                    Person_01.Health = 0;
                }
                else if (expandedRandomCalloutType == 3)
                {
                    Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                }               
                else if (expandedRandomCalloutType == 4)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (expandedRandomCalloutType == 5)
                {
                    Person_01.Inventory.GiveNewWeapon("weapon_switchblade", 500, true);
                    Person_01.Tasks.FightAgainstClosestHatedTarget(200f);
                }               
                else
                {                
                    // Next(1, 6) gives 1 to 5: 1 starts a pursuit, 2 makes the suspect surrender,
                    // and 3 to 5 leave them wandering.
                    int randomCalloutType = new System.Random().Next(1, 6);
                    if (randomCalloutType == 1)
                    {
                        if (SuspectBlip.Exists())
                        {
                            SuspectBlip.Delete();
                        }
                        state = ESuspiciousPersonState.Fleeing;

                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else if (randomCalloutType == 2)
                    {
                        Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                    }
                    else
                    {
						return;
                    }
                }
            }
        }
    }
}

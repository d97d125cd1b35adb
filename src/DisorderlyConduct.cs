/*
 * Runs a police callout in which two pedestrians spawn on a street near the player, wander until
 * the player comes within 120 units, and then act out one randomly chosen scenario. The callout
 * framework calls OnBeforeCalloutDisplayed to pick the spot and offer the call, OnCalloutAccepted
 * to spawn the subjects and their blips, Process on every tick, and End for cleanup. Process moves
 * the shared state field from EnRoute to OnScene and starts a game fiber that picks the scenario,
 * so the waits inside it do not stall the tick. Pursuit scenarios set the state to Fleeing, which
 * lets Process end the call once the pursuit stops.
 */
using System;
using System.Drawing;
using System.Linq;
using Rage;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using System.Windows;
using System.Drawing.Drawing2D;
using static LSPD_First_Response.Mod.API.Functions;
using SelraNo;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the callout with the framework under this name, with high selection probability.
    /// </summary>
    [CalloutInfo("DisorderlyConduct", CalloutProbability.High)]
    public class DisorderlyConduct : Callout
    {
        /// <summary>
        /// One generator shared by both weapon pickers and by every instance of the callout.
        /// </summary>
        private static Random _random = new Random();
        /// <summary>
        /// Separate generator used only for the second-level scenario roll inside the investigation
        /// fiber.
        /// </summary>
        private static Random _random_2 = new Random();
        /// <summary>
        /// Returns one of ten melee weapon names with equal chance; Next(0, 10) yields an index
        /// from 0 to 9, so it always falls inside the array.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weapons = new string[]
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

            int randomIndex = _random.Next(0, weapons.Length);
            string randomWeapon = weapons[randomIndex];

            return randomWeapon;
        }
        /// <summary>
        /// Picks uniformly from sixteen names; besides firearms the list also holds the machete,
        /// switchblade, nightstick and stun gun, so a call made for a firearm scenario can still
        /// hand out a melee item.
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

            int randomIndex = _random.Next(0, weapons.Length);
            string randomWeapon = weapons[randomIndex];

            return randomWeapon;
        }

        /// <summary>
        /// Drives Process: EnRoute after acceptance, OnScene and then Investigating once the player
        /// is close, and Fleeing when a pursuit scenario starts.
        /// </summary>
        private EDisorderlyConductState state;
        private Ped Person_01;
        private Ped Person_02;
        /// <summary>
        /// Set only by the pursuit scenarios; Process reads it only while the state is Fleeing.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// Chosen before the call is offered and reused on acceptance as the spawn position of the
        /// first subject.
        /// </summary>
        private Vector3 SpawnPoint;
        private Blip Person_01_Blip;
        private Blip Person_02_Blip;

        public override bool OnBeforeCalloutDisplayed()
        {
            // Takes a point 700 units out from the player and moves it to a position on a street,
            // so subjects spawn on the road network.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(700));

            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // Keeps the callout from being offered while the player is already within 100 units of
            // the spot.
            AddMinimumDistanceCheck(100f, SpawnPoint);

            CalloutMessage = "Disorderly Conduct";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT POSSIBLE_DISTURBANCE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            // Returning the base result lets the framework go on to display the callout.
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Disorderly Conduct~w~", "RP reports two subjects engaging in disorderly conduct. Respond to the scene and investigate.");

            // Persistence keeps the engine from despawning the subject while the scene runs, and
            // blocking permanent events stops ambient reactions from overriding the scripted
            // tasks.
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            // The offset is local to the first subject, placing the second about 1.4 units to its
            // right and 0.2 units ahead.
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(1.4f, 0.2f, 0f)));
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;

            // Returning false rejects the acceptance, so the callout does not go on without both
            // subjects.
            if (!Person_01.Exists()) return false;
            if (!Person_02.Exists()) return false;

            state = EDisorderlyConductState.EnRoute;

            Person_01_Blip = Person_01.AttachBlip();
            Person_01_Blip.Color = System.Drawing.Color.Yellow;
            // Only the first subject's blip carries the GPS route, so the player is guided to a
            // single target.
            Person_01_Blip.IsRouteEnabled = true;

            Person_02_Blip = Person_02.AttachBlip();
            Person_02_Blip.Color = System.Drawing.Color.Yellow;
            Person_02_Blip.IsRouteEnabled = false;

            // Both subjects wander before the player arrives, which is why the arrival check in
            // Process measures to the first subject's current position rather than to SpawnPoint.
            Person_01.Tasks.Wander();
            Person_02.Tasks.Wander();

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // Changing the state away from EnRoute in the same step makes this block run once, so
            // the scenario fiber is started only one time.
            if (state == EDisorderlyConductState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) < 120f)
            {
                state = EDisorderlyConductState.OnScene;

                StartDisorderlyConductTask_01();
            }

            // Ends the call after a pursuit scenario once the framework reports that the pursuit
            // is no longer running.
            if (state == EDisorderlyConductState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }


            // Lets the player end the call at any time with the configured key.
            if(Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            // The Exists checks matter because several scenarios delete the blips early, and
            // Dismiss hands the persistent subjects back to the game.
            base.End();
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }
            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }
            if (Person_01_Blip.Exists())
            {
                Person_01_Blip.Delete();
            }
            if (Person_02_Blip.Exists())
            {
                Person_02_Blip.Delete();
            }

            Game.DisplayHelp("Callout ended.");
        }

        public void StartDisorderlyConductTask_01()
        {
            // Runs in its own fiber so that the Sleep calls in some scenarios pause only this
            // logic and not the per-tick Process.
            GameFiber.StartNew(delegate
            {
                state = EDisorderlyConductState.Investigating;

                // The player has arrived, so the route to the first subject is switched off.
                Person_01_Blip.IsRouteEnabled = false;

                Game.DisplayHelp("Search the area and investigate the call. Note: There is a chance the subjects may have already left. Pay attention to the hands as some peds may be carrying weapons.");

                Random rndd = new Random();
                // Next(1, 10) gives 1 to 9; values 1 to 6 each pick a direct scenario with a 1 in
                // 9 chance, while 7, 8 and 9 fall through to the else branch, a 3 in 9 chance,
                // where a second roll picks the outcome.
                int num = rndd.Next(1, 10);
                if (num == 1)
                {
                    // FIGHTING EACH OTHER (WEAPONS)

                    Person_01.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomWeapon(), 500, true);
                    // Each subject is tasked to fight the other, so the two fight each other
                    // rather than the player.
                    Person_01.Tasks.FightAgainst(Person_02);

                    Person_02.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);

                }
                else if (num == 2)
                {
                    // FIGHTING COPS/PLAYER (WEAPONS)

                    GameFiber.Sleep(3000);
                    // During the three-second wait the player may have ended the call and End
                    // deletes the blips, so the scenario returns instead of touching them.
                    if (!Person_01_Blip.Exists() || !Person_02_Blip.Exists()) return;

                    Person_01_Blip.Color = System.Drawing.Color.Red;
                    Person_02_Blip.Color = System.Drawing.Color.Red;

                    // Moving both subjects into one group lets the two relationship calls below
                    // turn them against the police and the player together.
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";

                    Person_01.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Person_02.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    // Makes the Hostiles group hate the COP group, so attacks are aimed at police
                    // units as well as at the player.
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);

                }
                else if (num == 3)
                {
                    // FIGHTING EACH OTHER (MELEE WEAPONS)

                    Person_01.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);

                    Person_02.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if (num == 4)
                {
                    // FIGHTING COPS/PLAYER + UNCONSIOUS SUBJECT

                    Person_01_Blip.Color = System.Drawing.Color.Red;
                    // Red marks the aggressor and orange marks the subject who needs checking, a
                    // colour scheme the other scenarios also follow.
                    Person_02_Blip.Color = System.Drawing.Color.Orange;

                    Person_01.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    // Zero health leaves the second subject down on arrival, for the player to
                    // check.
                    Person_02.Health = 0;
                }
                else if (num == 5)
                {
                    // AIMING FIREARM AT OTHER SUBJECT

                    Person_01_Blip.Color = System.Drawing.Color.Red;
                    Person_02_Blip.Color = System.Drawing.Color.Orange;

                    Person_01.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomWeapon(), 500, true);
                    // A duration of -1 keeps the aim task running until something else replaces
                    // it.
                    Person_01.Tasks.AimWeaponAt(Person_02, -1);

                    // The second subject keeps its hands up toward the armed first subject for as
                    // long as the aim lasts.
                    Person_02.Tasks.PutHandsUp(-1, Person_01);
                }
                else if (num == 6)
                {
                    //NO SUBJECT CHECK

                    Person_01_Blip.Color = System.Drawing.Color.Orange;
                    Person_02_Blip.Color = System.Drawing.Color.Orange;

                    // Both subjects are left down, and the notification below tells the player
                    // they look unconscious.
                    Person_01.Health = 0;
                    Person_02.Health = 0;

                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Both subjects seem unconscious.");
                }
                else
                {
                    // Next(1, 9) gives 1 to 8, so within this branch each case has a 1 in 8
                    // chance; overall each one comes up with 3/9 × 1/8 = 1/24.
                    int pickup = _random_2.Next(1, 9);

                    if (pickup == 1)
                    {
                        //FIREARMS
                        if (Person_01_Blip.Exists())
                        {
                            // Removing the blips means the armed subjects must be found by sight,
                            // matching the help text about subjects possibly having left.
                            Person_01_Blip.Delete();
                        }
                        if (Person_02_Blip.Exists())
                        {
                            Person_02_Blip.Delete();
                        }

                        Person_01.Tasks.Wander();
                        Person_01.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomWeapon(), 500, true);

                        Person_02.Tasks.Wander();
                        Person_02.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomWeapon(), 500, true);


                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Call Update~w~", "RP reports two subjects walking around brandishing firearms.");
                    }
                    else if (pickup == 2)
                    {
                        //WEAPONS

                        if (Person_01_Blip.Exists())
                        {
                            Person_01_Blip.Delete();
                        }
                        if (Person_02_Blip.Exists())
                        {
                            Person_02_Blip.Delete();
                        }

                        Person_01.Tasks.Wander();
                        // Same as the firearm case, except both subjects get melee weapons.
                        Person_01.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomMeleeWeapon(), 500, true);

                        Person_02.Tasks.Wander();
                        Person_02.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomMeleeWeapon(), 500, true);


                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Call Update~w~", "RP reports two subjects walking around brandishing weapons.");
                    }
                    else if (pickup == 3)
                    {
                        //NO WEAPONS

                        Person_01.Tasks.FightAgainst(Person_02);

                        Person_02.Tasks.FightAgainst(Person_01);

                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Call Update~w~", "RP reports two subjects fighting near the roadway.");
                    }
                    else if (pickup == 4)
                    {
                        //FIGHTING COPS/PLAYER

                        Person_01_Blip.Color = System.Drawing.Color.Red;
                        // These colour changes assume the blips still exist, since this case does
                        // not delete them.
                        Person_02_Blip.Color = System.Drawing.Color.Red;

                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";

                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }
                    else if (pickup == 5)
                    {
                        //DRUNK

                        if (Person_01_Blip.Exists())
                        {
                            Person_01_Blip.Delete();
                        }
                        if (Person_02_Blip.Exists())
                        {
                            Person_02_Blip.Delete();
                        }

                        Person_01.Tasks.Wander();
                        // SecondaryTask layers the looping drunk walk on top of the wander task
                        // instead of replacing it.
                        Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);

                        Person_02.Tasks.Wander();
                        Person_02.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);

                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Call Update~w~", "RP reports two possible drunk individuals walking near the roadway.");
                    }
                    else if (pickup == 6)
                    {
                        //HOMICIDE

                        Person_01_Blip.Color = System.Drawing.Color.Red;
                        Person_02_Blip.Color = System.Drawing.Color.Orange;

                        // One subject attacks while the other flees from it, so the player arrives
                        // to an attack already under way.
                        Person_01.Tasks.FightAgainst(Person_02);
                        Person_02.Tasks.ReactAndFlee(Person_01);

                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Call Update~w~", "RP reports a possible homicide and one individual running from the scene.");
                    }
                    else if (pickup == 7)
                    {
                        //PERSECUTION1

                        if (Person_01_Blip.Exists())
                        {
                            Person_01_Blip.Delete();
                        }
                        if (Person_02_Blip.Exists())
                        {
                            Person_02_Blip.Delete();
                        }

                        // Setting Fleeing makes Process end the callout once this pursuit stops.
                        state = EDisorderlyConductState.Fleeing;

                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        // Only the first subject joins the pursuit; the second is left down at the
                        // scene.
                        Functions.AddPedToPursuit(Pursuit, Person_01);

                        Person_02.Health = 0;
                    }
                    else if (pickup == 8)
                    {
                        //DELAYED ATTACK ON COPS/PLAYER

                        if (Person_01_Blip.Exists())
                        {
                            Person_01_Blip.Delete();
                        }
                        if (Person_02_Blip.Exists())
                        {
                            Person_02_Blip.Delete();
                        }

                        // The subjects wander unmarked for eight seconds before turning on the
                        // player, and the wait pauses only this fiber.
                        GameFiber.Sleep(8000);

                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";

                        // The weapons are handed out after the wait, so the subjects carry no
                        // weapons while they wander.
                        Person_01.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(DisorderlyConduct.GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }
                    else
                    {
                        // NO SUSPECT CHECK PERSECUTION

                        if (Person_01_Blip.Exists())
                        {
                            Person_01_Blip.Delete();
                        }
                        if (Person_02_Blip.Exists())
                        {
                            Person_02_Blip.Delete();
                        }

                        state = EDisorderlyConductState.Fleeing;

                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                        Functions.AddPedToPursuit(Pursuit, Person_02);
                    }
                }

            });
        }


    }
}

/*
 * Runs a low-chance police callout: it picks a street point 300 to 900 units from the player,
 * announces it, and on acceptance spawns a wandering ped under a yellow search-area blip with a
 * route. Process runs every tick. Once the player comes within 30 units, it calls
 * StartSuspiciousPersonTask_01, which arms the ped and rolls how it reacts. The shared state field
 * makes that step happen once, and lets Process end the callout after any pursuit it started stops
 * running. End dismisses the ped and removes the blip, and the end-call key can trigger it at any
 * point.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using RAGENativeUI;
using LSPD_First_Response.Engine.Scripting.Entities;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPDFR under the name PersonWithWeapon and a low selection
    /// probability.
    /// </summary>
    [CalloutInfo("PersonWithWeapon", CalloutProbability.Low)]
    public class PersonWithWeapon : Callout
    {
        /// <summary>
        /// Moves from EnRoute to OnScene to Investigating, and becomes Fleeing only in the branches
        /// that also create Pursuit.
        /// </summary>
        private EPersonWithWeaponState state;
        private Ped Person_01;
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private Blip SearchArea;
        private Persona Person_01_Persona;
        /// <summary>
        /// Set to 1 for the gun variant or 2 for the knife variant in OnCalloutAccepted;
        /// StartSuspiciousPersonTask_01 reads it to choose the weapon list and the reaction odds.
        /// </summary>
        private int calloutType;
        public static string GetRandomMeleeWeapon()
        {
            string[] list = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            // The upper bound of Next is exclusive, so any of the ten entries can be returned.
            int rnd = _random.Next(0, list.Length);
            string ran = list[rnd];
            return ran;
        }
        public static string GetRandomWeapon()
        {

            // weapon_stungun also appears in the melee list, so either variant can arm the ped
            // with it.
            string[] list = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            int rnd = _random.Next(0, list.Length);
            string ran = list[rnd];
            return ran;
        }
        public override bool OnBeforeCalloutDisplayed()
        {
            // Around gives a random point between 300 and 900 units from the player, and
            // GetNextPositionOnStreet moves it onto a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(300f, 900f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            AddMinimumDistanceCheck(100f, SpawnPoint);
            CalloutMessage = "Person With Weapon";
            CalloutPosition = SpawnPoint;
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CITIZIENZ_REPORT SUSPECT_IS_01 SC_CARRYING_A_WEAPON IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }
        
        public override bool OnCalloutAccepted()
        {
            // Next(1, 3) yields only 1 or 2, so gun and knife calls are equally likely.
            int tempCallType = new Random().Next(1, 3);
            if (tempCallType == 1)
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Person With Gun~w~", "911 caller reports person walking with around with a gun.");
                calloutType = 1;
            }
            else
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Person With Knife~w~", "911 caller reports person walking with around with a knife.");
                calloutType = 2;
            }
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            // Returning false here rejects acceptance before any blip or state change is made.
            if (!Person_01.Exists()) { return false; }
            state = EPersonWithWeaponState.EnRoute;
            // The blip is centred 50 units along the ped's own X axis, so the search circle is
            // offset from the suspect.
            SearchArea = new Blip(Person_01.GetOffsetPosition(new Vector3(50f, 0f, 0f)), 20f);
            SearchArea.Alpha = 0.5f;
            SearchArea.Scale = 300.0f;
            SearchArea.Color = Color.Yellow;
            SearchArea.EnableRoute(Color.Yellow);
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            Person_01.Tasks.Wander();
            return base.OnCalloutAccepted();
        }
        public override void Process()
        {
            base.Process();
            // Because StartSuspiciousPersonTask_01 sets state to Investigating, this block runs
            // only on the first tick within 30 units.
            if (state == EPersonWithWeaponState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) < 30f)
            {
                state = EPersonWithWeaponState.OnScene;
                StartSuspiciousPersonTask_01();
            }
            // Pursuit has a value whenever state is Fleeing, since both branches that set Fleeing
            // create it first.
            if (state == EPersonWithWeaponState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            if (Game.IsKeyDown(Settings.EndCall) == true)
            {
                End();
            }
        }
        public override void End()
        {
            base.End();
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }
            Game.DisplayHelp("Callout ended.");
        }
        public void StartSuspiciousPersonTask_01()
        {
            state = EPersonWithWeaponState.Investigating;
            // The route is switched off before the blip is deleted.
            SearchArea.IsRouteEnabled = false;
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }
            if (calloutType == 1)
            {
                Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                // Next(1, 7) yields 1 to 6. Values 1 to 4 each pick a reaction with a 1 in 6
                // chance, and 5 or 6 fall through to a further coin flip.
                int tempIntState = new Random().Next(1, 7);
                if (tempIntState == 1)
                {
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (tempIntState == 2)
                {
                    // Setting health to zero kills the suspect as the player arrives.
                    Person_01.Health = 0;
                }
                else if (tempIntState == 3)
                {
                    Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                }
                else if (tempIntState == 4)
                {
                    Person_01.Tasks.FightAgainstClosestHatedTarget(200f, -1);
                }
                else
                {
                    // A 1 leaves the armed ped wandering; a 2 starts a pursuit, so the gun variant
                    // flees with an overall chance of 1 in 6.
                    int tempIntState2 = _random.Next(1, 3);
                    if (tempIntState2 == 1)
                    {
                        return;
                    }
                    else
                    {
                        state = EPersonWithWeaponState.Fleeing;
                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }

                }
            }
            else
            {
                Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                // Next(1, 25) yields 1 to 24. Values 1 to 4 each have a 1 in 24 chance, and the
                // other 20 go to the nested roll below.
                int tempIntState = new Random().Next(1, 25);
                if (tempIntState == 1)
                {
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (tempIntState == 2)
                {
                    Person_01.Health = 0;
                }
                else if (tempIntState == 3)
                {
                    Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                }
                else if (tempIntState == 4)
                {
                    Person_01.Tasks.FightAgainstClosestHatedTarget(200f, -1);
                }
                else
                {
                    // Values 1 to 5: 1 starts a pursuit, 20/24 × 1/5 = 1/6 overall. 2 raises
                    // hands, 5/24 overall counting the direct case. 3 to 5 leave the ped
                    // wandering.
                    int tempIntState3 = _random.Next(1, 6);
                    if (tempIntState3 == 1)
                    {
                        state = EPersonWithWeaponState.Fleeing;
                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else if (tempIntState3 == 2)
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
        /// <summary>
        /// One static instance is shared by both weapon pickers and the nested rolls in
        /// StartSuspiciousPersonTask_01.
        /// </summary>
        private static Random _random = new Random();
        private static Random __random = new Random();

    }
}

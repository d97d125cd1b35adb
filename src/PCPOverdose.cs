/*
 * Runs an LSPD First Response callout in which a suspect is spawned on a street near the player
 * and has to be found. OnBeforeCalloutDisplayed picks the spot. OnCalloutAccepted spawns the
 * suspect and a search-area blip. Process then moves the shared state field forward by the
 * player's distance: 150 units starts the suspect fleeing, and 30 units rolls one random outcome.
 * A pursuit outcome ends the callout when the pursuit stops, and the configured key ends it at any
 * time.
 */
using System;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Microsoft.CSharp.RuntimeBinder;
using Rage;
using Rage.Native;

namespace SelraNo.Callouts
{
    [CalloutInfo("PCPOverdose", CalloutProbability.High)]
    public class PCPOverdose : Callout
    {
        /// <summary>
        /// Picks one of the ten model names at random; Next's upper bound is exclusive, so the
        /// index runs from 0 to Length - 1.
        /// </summary>
        public static string GetUsablePed()
        {
            string[] pedList = { "a_m_y_acult_02", "a_m_o_acult_01", "u_m_y_babyd", "s_m_y_marine_02", "a_m_y_musclbeac_01", "s_m_y_prismuscl_01", "u_m_y_staggrm_01", "a_m_y_surfer_01", "a_m_m_tranvest_01", "a_m_m_acult_01" };
            var pos = _random.Next(0, pedList.Length);
            var firstPerson = pedList[pos];
            return firstPerson;
        }

        public static string GetUsableVehicle()
        {
            string[] vehicleList = { "glendale", "sadler", "adder", "baller", "bison", "buffalo", "bus", "elegy2", "flatbed", "granger", "rancherxl", "regina", "taco", "mule3", "windsor", "feltzer3", "trash", "tourbus", "sentinel", "sabregt", "pony", "mule", "landstalker", "journey" };
            var pos = _random.Next(0, vehicleList.Length);
            var firstVehicle = vehicleList[pos];
            return firstVehicle;
        }

        /// <summary>
        /// Same pattern as the other pickers, over ten melee names; GetRandomWeapon also lists the
        /// stun gun.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weaponList = new string[10]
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
            int pos = _random.Next(0, weaponList.Length);
            return weaponList[pos];
        }

        public static string GetRandomWeapon()
        {
            string[] weaponList = new string[13]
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
            int pos = _random.Next(0, weaponList.Length);
            return weaponList[pos];
        }

        private EPCPOverdoseState state;
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private Ped Person_01;
        private Rage.Blip SuspectBlip;
        private Rage.Blip SearchArea;

        /// <summary>
        /// Shared by every instance and by the static pickers; the field initializer runs before
        /// any static method can use it.
        /// </summary>
        private static Random _random = new Random();

        public override bool OnBeforeCalloutDisplayed()
        {
            // Takes a random point 250 to 900 units from the player and moves it to a nearby
            // street position.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(250f, 900f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // Sets a minimum distance of 150 units between the player and the spawn point.
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "PCP Overdose";
            CalloutPosition = SpawnPoint;
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT CRIME_DOMESTIC_DISTURBANCE_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~PCP Overdose~w~", "RP reports a violent male running around in traffic, naked.");

            // Persistence and blocked events are set before the existence check; returning false
            // cancels the acceptance.
            Person_01 = new Ped(GetUsablePed(), SpawnPoint, 0f);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            if (!Person_01.Exists()) return false;

            state = EPCPOverdoseState.EnRoute;

            // The blip is centred 50 units along the suspect's own X axis, so the yellow circle
            // surrounds the suspect without marking the exact spot.
            SearchArea = new Rage.Blip(Person_01.GetOffsetPosition(new Vector3(50f, 0f, 0f)), 20f);
            SearchArea.Alpha = 0.5f;
            SearchArea.Scale = 150f;
            SearchArea.Color = System.Drawing.Color.Yellow;
            SearchArea.EnableRoute(System.Drawing.Color.Yellow);
            // Gives the suspect 2000 health; outcome 2 later sets it to 0.
            Person_01.MaxHealth = 2000;
            Person_01.Health = 2000;

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // These checks are not chained with else, so if the player is already within 30 units,
            // EnRoute can move to OnScene and then Investigating in the same tick.
            if (state == EPCPOverdoseState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 150f)
            {
                state = EPCPOverdoseState.OnScene;
                StartStreetFightTask_01();
            }

            if (state == EPCPOverdoseState.OnScene && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 30f)
            {
                state = EPCPOverdoseState.Investigating;
                StartStreetFightTask_02();
            }

            // Only outcome 5 sets Fleeing, so Pursuit is read only after a pursuit exists.
            if (state == EPCPOverdoseState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        /// <summary>
        /// The base cleanup runs first; each entity is removed only if it still exists, so a blip
        /// deleted earlier is skipped.
        /// </summary>
        public override void End()
        {
            base.End();
            if (Person_01.Exists()) { Person_01.Dismiss(); }
            if (SuspectBlip.Exists()) { SuspectBlip.Delete(); }
            if (SearchArea.Exists()) { SearchArea.Delete(); }
            Game.DisplayHelp("Callout ended.");
        }

        public void StartStreetFightTask_01()
        {
            // Runs on its own fiber so the notification and the flee task do not hold up Process.
            GameFiber.StartNew(() =>
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Update~w~", "RP reports the suspect was running around the street in traffic. Search the area for the suspect.");
                Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
            });
        }

        public void StartStreetFightTask_02()
        {
            GameFiber.StartNew(() =>
            {
                Game.DisplayHelp("Suspect located.");
                // Points the gameplay camera at a spot near the suspect; the numeric arguments set
                // the hint's timing.
                NativeFunction.Natives.SET_GAMEPLAY_COORD_HINT(Person_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 4000, 1500, 1500, 1);
                // Swaps the search circle for a blip attached to the suspect, with a route to
                // follow.
                SearchArea.Delete();
                SuspectBlip = Person_01.AttachBlip();
                SuspectBlip.Color = System.Drawing.Color.Yellow;
                SuspectBlip.IsRouteEnabled = true;

                // Next(1, 15) returns 1 to 14, so outcomes 1 to 5 each have a 1 in 14 chance. The
                // other nine values fall to default; for example, a roll of 9 makes the suspect
                // flee.
                int outcome = new Random().Next(1, 15);
                switch (outcome)
                {
                    case 1:
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, equipNow: true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        break;
                    case 2:
                        Person_01.Health = 0;
                        break;
                    case 3:
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        break;
                    case 4:
                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, equipNow: true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        break;
                    case 5:
                        // Removes the blip so that LSPD First Response's pursuit takes over
                        // tracking. Setting the state to Fleeing lets Process end the callout once
                        // the pursuit stops running.
                        SuspectBlip.IsRouteEnabled = false;
                        if (SuspectBlip.Exists()) { SuspectBlip.Delete(); }
                        Pursuit = Functions.CreatePursuit();
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        state = EPCPOverdoseState.Fleeing;
                        break;
                    default:
                        Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                        break;
                }
            });
        }
    }
}
